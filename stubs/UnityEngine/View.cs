// Stand-in for the Unity engine's prefab and asset deserialization: builds prefab assets from "views"
// and blank placeholder assets from one-line descriptions (used by Resources and AssetBundle).
//
// View format (the plainest form of a prefab), one node per line:
//   path Component1,Component2 [inactive]
// e.g. "UI005/G01/B005001 UISprite,BoxCollider,UIButtonMessage". The first path segment names the
// root (the asset takes the name it is loaded by); parents not listed are made bare. Components are
// class names (game or stand-in classes). A node without components but with a space in its name
// writes "-" as its component list. Blank lines and lines starting with '#' are skipped.
// A line that starts with whitespace sets a value on the node above: "  Type.member=value", where Type
// is a component class name (or a base class of one) or GameObject; value is text, a number, true/false, an enum member name,
// or "x,y[,z[,w]]" for vectors and "r,g,b[,a]" for colors. Animation takes "Animation.clips=Idle:1.5,Hit:0.5".
// A member holding a GameObject or a component takes "@path", a node listed above it in the same view (path as
// written, the root's name first); Instantiate points the copy's reference at the copied node, as the engine does.
// "@@Name" points a component field at another asset, named Name, holding a component of the field's type (an atlas).
// The result is an asset tree: not in the scene, no messages; Instantiate makes the live copy. As the engine's
// deserialization does, a script's serialized arrays and lists that no setting fills are empty, never null.
// A malformed line or a setting that cannot be applied throws a FormatException naming the view and line.
//
// Placeholder format: "TypeName [member=value ...]", e.g. "AudioClip length=2.5", "Texture2D width=64
// height=64", "Material"; TypeName is an asset class of UnityEngine (AudioClip, Texture2D, Material,
// Shader, Font, AnimationClip, TextAsset, ...). The object is named by the name it is loaded by.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class View
    {
        /// <summary>Builds the asset tree of a view; its root is named rootName.</summary>
        public static GameObject Parse(string text, string rootName)
        {
            GameObject root = null;
            GameObject node = null;
            var nodes = new Dictionary<string, GameObject>();
            var inactive = new List<GameObject>();
            int lineNo = 0;
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                lineNo++;
                string line = raw.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                if (char.IsWhiteSpace(line[0]))
                {
                    if (node == null) throw new FormatException("view " + rootName + " line " + lineNo + ": a setting before any node");
                    Set(node, line.Trim(), rootName, lineNo, nodes);
                    continue;
                }
                var tokens = new List<string>(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                bool off = tokens.Count > 1 && tokens[tokens.Count - 1] == "inactive";
                if (off) tokens.RemoveAt(tokens.Count - 1);
                string comps = null;
                if (tokens.Count > 1) { comps = tokens[tokens.Count - 1]; tokens.RemoveAt(tokens.Count - 1); }
                string[] segs = string.Join(" ", tokens).Split('/');

                if (root == null) { root = GameObject.CreateAsset(rootName); nodes[""] = root; }
                node = root;
                string key = "";
                for (int i = 1; i < segs.Length; i++)
                {
                    key += "/" + segs[i];
                    GameObject child;
                    if (!nodes.TryGetValue(key, out child))
                    {
                        child = GameObject.CreateAsset(segs[i], node.transform);
                        nodes[key] = child;
                    }
                    node = child;
                }
                if (comps != null && comps != "-")
                    foreach (var c in comps.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        if (c != "Transform" && node.AddComponent(c) is Component added) StandIn.Engine.FillLists(added); // an unknown class is logged, as a missing script is
                if (off) inactive.Add(node);
            }
            foreach (var g in inactive) g.SetActive(false);
            return root;
        }

        /// <summary>A blank asset from "TypeName [member=value ...]", named name; null for an unknown type.</summary>
        public static Object MakePlaceholder(string spec, string name)
        {
            var parts = (spec ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            Type t = typeof(Object).Assembly.GetType("UnityEngine." + parts[0]);
            if (t == null || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
            var obj = (Object)Activator.CreateInstance(t, true);
            obj.name = name;
            for (int i = 1; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                if (eq > 0) SetMember(obj, parts[i].Substring(0, eq), parts[i].Substring(eq + 1));
            }
            return obj;
        }

        static void Set(GameObject node, string setting, string rootName, int lineNo, Dictionary<string, GameObject> nodes = null)
        {
            int dot = setting.IndexOf('.'), eq = setting.IndexOf('=');
            if (dot <= 0 || eq < dot) throw new FormatException("view " + rootName + " line " + lineNo + ": expected Type.member=value");
            string type = setting.Substring(0, dot), member = setting.Substring(dot + 1, eq - dot - 1), value = setting.Substring(eq + 1);
            object target = null;
            if (type == "GameObject") target = node;
            else
                foreach (var c in node.GetComponents<Component>())
                    for (Type k = c.GetType(); k != null && target == null; k = k.BaseType)
                        if (k.Name == type) target = c;
            if (target == null) throw new FormatException("view " + rootName + " line " + lineNo + ": no " + type + " on " + node.name);
            var ani = target as Animation;
            if (ani != null && member == "clips")
            {
                foreach (var part in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var nv = part.Split(':');
                    var clip = new AnimationClip();
                    clip.name = nv[0].Trim();
                    if (nv.Length > 1) clip.length = float.Parse(nv[1], CultureInfo.InvariantCulture);
                    ani.AddClip(clip, clip.name);
                }
                return;
            }
            if (value.StartsWith("@@") && SetAssetReference(target, member, value.Substring(2))) return;
            if (value.StartsWith("@") && nodes != null && SetReference(target, member, value.Substring(1), nodes)) return;
            if (!SetMember(target, member, value))
                throw new FormatException("view " + rootName + " line " + lineNo + ": cannot set " + type + "." + member);
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // "@@Name": the component of the member's type on an asset of its own named Name (an atlas a prefab's sprites
        // share): not part of the view, so Instantiate keeps pointing at it and it outlives the copies
        static readonly Dictionary<string, GameObject> shared = new Dictionary<string, GameObject>();
        static bool SetAssetReference(object target, string member, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
                if (f == null || !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                if (!shared.TryGetValue(name, out GameObject g) || g == null) shared[name] = g = GameObject.CreateAsset(name);
                f.SetValue(target, g.GetComponent(f.FieldType) ?? g.AddComponent(f.FieldType));
                return true;
            }
            return false;
        }

        // "@root/a/b": the node /a/b of this view, or its component of the member's type
        static bool SetReference(object target, string member, string path, Dictionary<string, GameObject> nodes)
        {
            int slash = path.IndexOf('/');
            if (!nodes.TryGetValue(slash < 0 ? "" : path.Substring(slash), out GameObject node)) return false;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
                var p = f == null ? t.GetProperty(member, Any | BindingFlags.DeclaredOnly) : null;
                Type type = f != null ? f.FieldType : p != null && p.GetSetMethod(true) != null ? p.PropertyType : null;
                if (type == null) continue;
                object v = type == typeof(GameObject) ? node : typeof(Component).IsAssignableFrom(type) ? node.GetComponent(type) : null;
                if (v == null) return false;
                if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
                return true;
            }
            return false;
        }

        static bool SetMember(object target, string member, string value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.GetSetMethod(true) != null) { p.SetValue(target, Convert(value, p.PropertyType)); return true; }
                var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return true; }
            }
            return false;
        }

        static object Convert(string s, Type t)
        {
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, inv);
            var n = Array.ConvertAll(s.Split(','), x => float.Parse(x, inv));
            float a(int i, float d) => i < n.Length ? n[i] : d;
            if (t == typeof(Vector2)) return new Vector2(a(0, 0), a(1, 0));
            if (t == typeof(Vector3)) return new Vector3(a(0, 0), a(1, 0), a(2, 0));
            if (t == typeof(Vector4)) return new Vector4(a(0, 0), a(1, 0), a(2, 0), a(3, 0));
            if (t == typeof(Color)) return new Color(a(0, 0), a(1, 0), a(2, 0), a(3, 1));
            throw new FormatException("no text form for " + t.Name);
        }
    }
}
