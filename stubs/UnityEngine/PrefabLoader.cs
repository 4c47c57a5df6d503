// Stand-in for Unity's prefab assets: reads the stand-in's own plain text prefab format.
//
// A prefab file is Resources/<path>.prefab. One GameObject a line; two spaces of indent per level
// put a line under the nearest line above it with one level less; the first line is the root.
// Blank lines and lines starting with '#' are skipped. A line is
//
//     Name [attr ...] [| Component [field=value ...]] [| Component ...]
//
// Name may hold spaces ("UI Root"). Attributes: layer=<layer name or number>, active=false,
// pos=x,y,z (local position), rot=x,y,z (local Euler angles), scale=x,y,z (local scale).
// "| Type" adds a component, found by its name among the loaded assemblies (a nested type as
// Outer+Inner); its RequireComponent types come with it. field=value sets a field or property,
// at any visibility, parsed by its type:
//   int / float / bool       3   0.5   true
//   enum                     the member's name
//   string                   one word, or "double quoted" with \" \\ and \n escapes
//   Vector2/3, Quaternion    x,y[,z[,w]]  (a Quaternion is given as Euler angles x,y,z)
//   Color                    r,g,b[,a]
//   Object reference         a name in this prefab, or a path from the root (Item1/yes/Icon); the
//                            object, or its component of the field's type. @Path is an asset
//                            under Resources (a prefab, TextAsset, AudioClip,
//                            RuntimeAnimatorController), loaded by Resources.Load.
//   List<T> / T[]            several of the above, separated by ';'
// A serialized field (public, or [SerializeField]) of a GameObject or Component type left unset is
// wired to the object of the same name in this prefab, or to that object's component of the
// field's type, when there is one. No more than that.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        internal static bool loading; // GameObjects made meanwhile are assets, not scene objects
        static Dictionary<string, Type> types;
        static int typesFrom;

        sealed class Ctx
        {
            public string file;
            public GameObject root;
            public readonly List<GameObject> all = new List<GameObject>();
        }

        // Loads Resources/<path>.prefab; the root is named after the file, as Unity names prefab assets.
        internal static GameObject Load(string file, string assetName)
        {
            var ctx = new Ctx { file = file };
            var stack = new List<GameObject>();
            var sets = new List<(Component, string, string, int)>();
            bool was = loading;
            loading = true;
            try
            {
                string[] lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string raw = lines[i].TrimEnd(), text = raw.TrimStart(' ');
                    if (text.Length == 0 || text.StartsWith("#")) continue;
                    int indent = raw.Length - text.Length, level = indent / 2;
                    if (indent % 2 != 0 || level > stack.Count || (level == 0) != (ctx.root == null))
                        Fail(ctx, i, "bad indent");
                    var segs = Split(text);
                    var go = new GameObject();
                    ctx.all.Add(go);
                    if (level == 0) ctx.root = go;
                    else go.transform.SetParent(stack[level - 1].transform, false);
                    stack.RemoveRange(level, stack.Count - level);
                    stack.Add(go);
                    var name = new List<string>();
                    foreach (var tok in segs[0])
                    {
                        int eq = tok.IndexOf('=');
                        if (eq < 0 || tok.StartsWith("\"")) { name.Add(Unquote(tok)); continue; }
                        string k = tok.Substring(0, eq), v = tok.Substring(eq + 1);
                        switch (k)
                        {
                            case "layer": go.layer = int.TryParse(v, out int l) ? l : LayerMask.NameToLayer(v); if (go.layer < 0) Fail(ctx, i, "unknown layer " + v); break;
                            case "active": go.active = bool.Parse(v); break;
                            case "pos": go.transform.localPosition = (Vector3)Parse(ctx, i, v, typeof(Vector3), null); break;
                            case "rot": go.transform.localRotation = (Quaternion)Parse(ctx, i, v, typeof(Quaternion), null); break;
                            case "scale": go.transform.localScale = (Vector3)Parse(ctx, i, v, typeof(Vector3), null); break;
                            default: Fail(ctx, i, "unknown attribute " + k); break;
                        }
                    }
                    go.objName = string.Join(" ", name);
                    foreach (var seg in segs.Skip(1))
                    {
                        if (seg.Count == 0) Fail(ctx, i, "empty component");
                        Type t = FindType(seg[0]) ?? throw Error(ctx, i, "unknown component type " + seg[0]);
                        var c = go.AddComponent(t);
                        foreach (var tok in seg.Skip(1))
                        {
                            int eq = tok.IndexOf('=');
                            if (eq <= 0) Fail(ctx, i, "expected field=value: " + tok);
                            sets.Add((c, tok.Substring(0, eq), tok.Substring(eq + 1), i));
                        }
                    }
                }
                if (ctx.root == null) Fail(ctx, 0, "no objects");
                var given = new HashSet<(Component, string)>();
                foreach (var (c, k, v, line) in sets)
                {
                    Assign(ctx, line, c, k, v);
                    given.Add((c, k));
                }
                foreach (var g in ctx.all)
                    foreach (var c in g.comps)
                        if (!(c is Transform)) AutoWire(ctx, c, given);
                ctx.root.objName = assetName;
                return ctx.root;
            }
            finally { loading = was; }
        }

        static Exception Error(Ctx ctx, int line, string msg) => new FormatException(ctx.file + ":" + (line + 1) + ": " + msg);
        static void Fail(Ctx ctx, int line, string msg) => throw Error(ctx, line, msg);

        // Segments split on '|', tokens on blanks; "quoted" parts keep their quotes for Unquote.
        static List<List<string>> Split(string s)
        {
            var segs = new List<List<string>> { new List<string>() };
            var cur = new StringBuilder();
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (q)
                {
                    cur.Append(ch);
                    if (ch == '\\' && i + 1 < s.Length) cur.Append(s[++i]);
                    else if (ch == '"') q = false;
                }
                else if (ch == ' ' || ch == '\t' || ch == '|')
                {
                    if (cur.Length > 0) { segs[segs.Count - 1].Add(cur.ToString()); cur.Clear(); }
                    if (ch == '|') segs.Add(new List<string>());
                }
                else
                {
                    if (ch == '"') q = true;
                    cur.Append(ch);
                }
            }
            if (cur.Length > 0) segs[segs.Count - 1].Add(cur.ToString());
            return segs;
        }

        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 2 < s.Length) { c = s[++i]; if (c == 'n') c = '\n'; }
                sb.Append(c);
            }
            return sb.ToString();
        }

        static List<string> SplitList(string s)
        {
            var r = new List<string>();
            int start = 0;
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (q && s[i] == '\\') i++;
                else if (s[i] == '"') q = !q;
                else if (s[i] == ';' && !q) { r.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            r.Add(s.Substring(start));
            return r.Where(x => x.Length > 0).ToList();
        }

        static Type FindType(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (types == null || (!types.ContainsKey(name) && asms.Length != typesFrom))
            {
                types = new Dictionary<string, Type>();
                typesFrom = asms.Length;
                string engine = typeof(Object).Assembly.GetName().Name;
                foreach (var a in asms)
                {
                    if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == engine)) continue;
                    Type[] ts;
                    try { ts = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in ts)
                    {
                        if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.FullName == null) continue;
                        types.TryAdd(t.FullName, t);
                        if (t.Namespace != null) types.TryAdd(t.FullName.Substring(t.Namespace.Length + 1), t);
                    }
                }
            }
            return types.TryGetValue(name, out var found) ? found : null;
        }

        static void Assign(Ctx ctx, int line, Component c, string key, string value)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(key, all);
                if (f != null) { f.SetValue(c, Parse(ctx, line, value, f.FieldType, c)); return; }
                var p = t.GetProperty(key, all);
                if (p != null && p.CanWrite) { p.SetValue(c, Parse(ctx, line, value, p.PropertyType, c)); return; }
            }
            Fail(ctx, line, "unknown field " + c.GetType().Name + "." + key);
        }

        static object Parse(Ctx ctx, int line, string v, Type t, Component owner)
        {
            try
            {
                if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var items = SplitList(v).Select(x => Parse(ctx, line, x, et, owner)).ToList();
                    IList r = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < items.Count; i++) { if (t.IsArray) r[i] = items[i]; else r.Add(items[i]); }
                    return r;
                }
                if (t == typeof(string)) return Unquote(v);
                if (t == typeof(int)) return int.Parse(v, CultureInfo.InvariantCulture);
                if (t == typeof(float)) return float.Parse(v, CultureInfo.InvariantCulture);
                if (t == typeof(bool)) return bool.Parse(v);
                if (t.IsEnum) return Enum.Parse(t, v);
                if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color))
                {
                    float[] f = v.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    float F(int i, float d) => i < f.Length ? f[i] : d;
                    if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                    if (t == typeof(Vector3)) return new Vector3(f[0], f[1], F(2, 0));
                    if (t == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], F(2, 0));
                    return new Color(f[0], f[1], f[2], F(3, 1));
                }
                if (typeof(Object).IsAssignableFrom(t)) return Ref(ctx, line, Unquote(v), t, owner);
            }
            catch (FormatException e) when (!e.Message.StartsWith(ctx.file)) { Fail(ctx, line, "bad " + t.Name + " value " + v + ": " + e.Message); }
            catch (ArgumentException e) { Fail(ctx, line, "bad " + t.Name + " value " + v + ": " + e.Message); }
            catch (IndexOutOfRangeException) { Fail(ctx, line, "too few numbers for " + t.Name + ": " + v); }
            throw Error(ctx, line, "unsupported field type " + t.Name);
        }

        static object Ref(Ctx ctx, int line, string v, Type t, Component owner)
        {
            if (v.StartsWith("@"))
                return Resources.Load(v.Substring(1), t) ?? throw Error(ctx, line, "no " + t.Name + " asset " + v);
            GameObject g = v.Contains('/') ? ByPath(ctx, v) : ByName(ctx, v, owner);
            if (g == null) throw Error(ctx, line, "no object " + v);
            if (t.IsAssignableFrom(typeof(GameObject))) return g;
            if (typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t) ?? throw Error(ctx, line, v + " has no " + t.Name);
            throw Error(ctx, line, "cannot reference " + v + " as " + t.Name);
        }

        static GameObject ByPath(Ctx ctx, string path)
        {
            var t = ctx.root.transform.Find(path);
            string first = ctx.root.objName + "/";
            if (t == null && path.StartsWith(first)) t = ctx.root.transform.Find(path.Substring(first.Length));
            return t == null ? null : t.gameObject;
        }

        // The owner's own subtree first, then the whole prefab in file order.
        static GameObject ByName(Ctx ctx, string name, Component owner)
        {
            if (owner != null)
                foreach (var tr in owner.gameObject.GetComponentsInChildren<Transform>(true))
                    if (tr.gameObject.objName == name) return tr.gameObject;
            return ctx.all.FirstOrDefault(g => g.objName == name);
        }

        // A serialized GameObject/Component field left unset gets the object of that name, or its component.
        static void AutoWire(Ctx ctx, Component c, HashSet<(Component, string)> given)
        {
            foreach (var t in Cloner.Chain(c.GetType()))
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!Cloner.IsSerialized(f) || given.Contains((c, f.Name)) || f.GetValue(c) != null) continue;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    var g = ByName(ctx, f.Name, c);
                    if (g == null) continue;
                    object v = ft == typeof(GameObject) ? g : g.GetComponent(ft);
                    if (v != null) f.SetValue(c, v);
                }
        }
    }
}
