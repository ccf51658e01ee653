// Stand-in for the Unity engine's AssetBundle: named assets read from the bytes that a WWW fetched.
//
// Bundle format (the bytes as saved on disk, after inflation): UTF-8 JSON
//   {"assets":{"NAME":ASSET, ...}}   where ASSET is one of
//     {"text":"..."}            -> TextAsset
//     {"bytes":"<base64>"}      -> TextAsset whose bytes are these (e.g. zlib data in a base package)
//     {"view":"<view text>"}    -> GameObject asset built from the view (see View.cs)
//     {"asset":"AudioClip length=2.5"} -> a blank placeholder of that type (see View.MakePlaceholder)
// Each asset is named NAME. Bytes that are not such JSON (e.g. still zlib-compressed) give no bundle.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly List<WeakReference<AssetBundle>> sLoaded = new List<WeakReference<AssetBundle>>();

        // name -> (kind, value) in file order; the built object once loaded
        readonly List<KeyValuePair<string, KeyValuePair<string, string>>> mEntries = new List<KeyValuePair<string, KeyValuePair<string, string>>>();
        readonly Dictionary<string, Object> mObjects = new Dictionary<string, Object>();
        bool mUnloaded;

        AssetBundle() { }

        /// <summary>Reads a bundle from its bytes; null when they are not a bundle.</summary>
        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            if (data == null || data.Length == 0) return null;
            try
            {
                using (var doc = JsonDocument.Parse(data))
                {
                    JsonElement assets;
                    if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("assets", out assets)
                        || assets.ValueKind != JsonValueKind.Object) return null;
                    var ab = new AssetBundle();
                    ab.name = name ?? "";
                    foreach (var p in assets.EnumerateObject())
                    {
                        foreach (var kind in p.Value.EnumerateObject())
                        {
                            ab.mEntries.Add(new KeyValuePair<string, KeyValuePair<string, string>>(p.Name,
                                new KeyValuePair<string, string>(kind.Name, kind.Value.GetString())));
                            break;
                        }
                    }
                    lock (sLoaded) sLoaded.Add(new WeakReference<AssetBundle>(ab));
                    return ab;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Object Load(string name)
        {
            if (mUnloaded) return null;
            foreach (var e in mEntries)
            {
                if (e.Key != name) continue;
                var obj = Get(e.Key, e.Value);
                if (obj != null) return obj;
            }
            return null;
        }

        public Object[] LoadAll()
        {
            var list = new List<Object>();
            if (mUnloaded) return list.ToArray();
            foreach (var e in mEntries)
            {
                var obj = Get(e.Key, e.Value);
                if (obj != null) list.Add(obj);
            }
            return list.ToArray();
        }

        /// <summary>Frees the bundle; with true the assets loaded from it are destroyed as well.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var obj in mObjects.Values) if (obj) Object.DestroyImmediate(obj);
            mObjects.Clear();
            mUnloaded = true;
        }

        internal static List<Object> LoadedAssets()
        {
            var list = new List<Object>();
            lock (sLoaded)
            {
                sLoaded.RemoveAll(w => { AssetBundle ab; return !w.TryGetTarget(out ab) || ab.mUnloaded; });
                foreach (var w in sLoaded) { AssetBundle ab; if (w.TryGetTarget(out ab)) list.AddRange(ab.mObjects.Values); }
            }
            return list;
        }

        Object Get(string name, KeyValuePair<string, string> kv)
        {
            string key = name + "\n" + kv.Key;
            Object obj;
            if (mObjects.TryGetValue(key, out obj) && obj) return obj;
            switch (kv.Key)
            {
                case "text": obj = new TextAsset(name, kv.Value ?? ""); break;
                case "bytes": obj = new TextAsset(name, Convert.FromBase64String(kv.Value ?? "")); break;
                case "view": obj = View.Parse(kv.Value ?? "", name); break;
                case "asset": obj = View.MakePlaceholder(kv.Value ?? "", name); break;
                default: obj = null; break;
            }
            if (obj != null) mObjects[key] = obj;
            return obj;
        }
    }
}
