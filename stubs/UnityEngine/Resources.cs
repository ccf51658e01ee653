// Stand-in for the Unity engine's Resources, TextAsset and Caching: assets read from a
// shipped folder that the host names through Resources.Root.
//
// Root may name several folders, separated by Path.PathSeparator: Unity merges every Resources folder of a
// project, so each is searched in turn. Resources.Load("X") (X may hold '/') looks in a root for, in this order:
//   X.view   a prefab in view form (see View.cs)          -> GameObject (an asset: not in the scene)
//   X.txt    UTF-8 text                                   -> TextAsset (text and bytes)
//   X.bytes  raw bytes                                    -> TextAsset (bytes; text = UTF-8 of them)
//   X.asset  a blank placeholder for art, sound, etc.: a type name and optional member settings,
//            e.g. "AudioClip length=2.5" or "Texture2D width=64 height=64" or "Material"
//            -> a blank object of that type (see View.MakePlaceholder)
// A missing file gives null, as in Unity. Each asset is named after the last segment of X, and
// loading the same path again gives the same object until UnloadUnusedAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] mBytes = new byte[0];
        string mText;

        public TextAsset() { }
        internal TextAsset(string name, byte[] bytes) { this.name = name; mBytes = bytes ?? new byte[0]; }
        internal TextAsset(string name, string text) { this.name = name; mText = text; mBytes = Encoding.UTF8.GetBytes(text ?? ""); }

        public string text { get { return mText ?? (mText = WWW.DecodeText(mBytes)); } }
        public byte[] bytes { get { return mBytes; } }
    }

    public static class Resources
    {
        static string sRoot;
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        /// <summary>Host setting: the folders (separated by Path.PathSeparator) that stand in for the build's Resources folders.</summary>
        public static string Root
        {
            get { return sRoot; }
            set { sRoot = value; sCache.Clear(); }
        }
        static string[] Roots => (sRoot ?? "").Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(sRoot) || path == null) return null;
            Object obj;
            if (!sCache.TryGetValue(path, out obj) || !obj)
            {
                obj = null;
                foreach (var root in Roots) if ((obj = LoadFile(Path.Combine(root, path))) != null) break;
                if (obj == null) return null;
                sCache[path] = obj;
            }
            return type == null || type.IsInstanceOfType(obj) ? obj : null;
        }

        /// <summary>Every asset in the folder and its subfolders that is of the given type.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            var list = new List<Object>();
            if (string.IsNullOrEmpty(sRoot)) return list.ToArray();
            var seen = new HashSet<string>();
            foreach (var root in Roots)
            {
                string dir = Path.Combine(root, path ?? "");
                if (!Directory.Exists(dir)) continue;
                var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files)
                {
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    int dot = rel.LastIndexOf('.');
                    if (dot > 0) rel = rel.Substring(0, dot);
                    if (!seen.Add(rel)) continue;
                    var obj = Load(rel, type);
                    if (obj != null) list.Add(obj);
                }
            }
            return list.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var list = new List<Object>();
            foreach (var obj in sCache.Values)
                if (obj && type.IsInstanceOfType(obj)) list.Add(obj);
            foreach (var obj in AssetBundle.LoadedAssets())
                if (obj && type.IsInstanceOfType(obj) && !list.Contains(obj)) list.Add(obj);
            return list.ToArray();
        }

        /// <summary>The engine's own built-in assets (e.g. the "Arial.ttf" font): a blank object of the type.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            string key = "builtin:" + type.Name + ":" + path;
            Object obj;
            if (!sCache.TryGetValue(key, out obj))
            {
                obj = View.MakePlaceholder(type.Name, Path.GetFileNameWithoutExtension(path));
                sCache[key] = obj;
            }
            return obj;
        }

        /// <summary>Forgets the cached assets; objects still held stay valid. Done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            sCache.Clear();
            return new AsyncOperation { isDone = true };
        }

        static Object LoadFile(string basePath)
        {
            string name = Path.GetFileName(basePath);
            if (File.Exists(basePath + ".view")) return View.Parse(File.ReadAllText(basePath + ".view"), name);
            if (File.Exists(basePath + ".txt")) return new TextAsset(name, File.ReadAllBytes(basePath + ".txt"));
            if (File.Exists(basePath + ".bytes")) return new TextAsset(name, File.ReadAllBytes(basePath + ".bytes"));
            if (File.Exists(basePath + ".asset")) return View.MakePlaceholder(File.ReadAllText(basePath + ".asset"), name);
            return null;
        }
    }

    public static class Caching
    {
        /// <summary>The web player's download cache: nothing is cached here, so any authorization is accepted.</summary>
        public static bool Authorize(string name, string domain, long size, int expiration, string signature) { return true; }
    }
}
