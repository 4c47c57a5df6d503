// Stand-in for UnityEngine.Object (Unity engine): fake null for destroyed objects, Destroy, Instantiate; also Unity's script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal string objName = "";
        internal bool destroyed;

        // Scene registries in creation order (prefab assets are not in them); compacted each frame.
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Component> sceneComps = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        public string name
        {
            get { return this is Component c ? c.gameObject.objName : objName; }
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!Dead(obj) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (Dead(o)) return;
            if (o is GameObject go) { go.transform.Detach(); go.Kill(); }
            else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted.");
            else if (o is Component c) { c.gameObject.comps.Remove(c); c.destroyed = true; }
            else o.destroyed = true;
        }

        /// <summary>
        /// Unity also moves the object into a separate scene and expects a root object; this stub
        /// leaves the object where it is.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { } // one scene only: nothing is unloaded

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        // Clones the GameObject (or a component's GameObject, returning the matching component).
        public static Object Instantiate(Object original)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            // Only GameObjects and components can be cloned here; any other Object type throws,
            // whereas Unity can also clone assets such as ScriptableObjects.
            if (src == null) throw new ArgumentException("Instantiate: unsupported " + original.GetType().Name);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = Cloner.CloneTree(src, null, map, pairs);
            foreach (var (s, d) in pairs) Cloner.CopyFields(s, d, map);
            root.objName = src.objName + "(Clone)";
            GameObject.AwakeTree(root);
            return map[original];
        }

        // Every component of type T on active, non-destroyed scene objects, in creation order.
        internal static List<T> SceneComponents<T>() where T : Component
        {
            var r = new List<T>();
            foreach (var c in sceneComps)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) r.Add(t);
            return r;
        }
    }

    // Deep copy for Instantiate: hierarchy, components, serialized fields with references repointed.
    internal static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

        internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.objName) { layer = src.layer };
            go.active = src.activeSelf;
            Transform t = go.transform, st = src.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) t.Attach(parent);
            map[src] = go; map[st] = t;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in st.children.ToArray()) CloneTree(ch.gameObject, t, map, pairs);
            return go;
        }

        internal static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(s.GetType())) f.SetValue(d, Map(f.GetValue(s), map));
        }

        // Unity's own (stand-in) components keep all their state; game scripts only serialized fields.
        static bool StandIn(Type t) => t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), true) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static IEnumerable<Type> Chain(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                yield return t;
        }

        static List<FieldInfo> Fields(Type type)
        {
            if (cache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            foreach (var t in Chain(type))
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((StandIn(t) ? !f.IsInitOnly : IsSerialized(f)) && Copyable(f.FieldType)) list.Add(f);
            return cache[type] = list;
        }

        /// <summary>
        /// Unity deep-copies fields whose type is a custom [Serializable] class; this stub skips
        /// them, so the clone keeps its constructor's value. A struct field is copied as it stands:
        /// Object references inside it are not repointed to the clone, unlike in Unity.
        /// </summary>
        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Copyable(t.GetElementType());
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Array a:
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(Map(a.GetValue(i), map), i);
                    return r;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Map(x, map));
                    return nl;
                default: return v;
            }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public readonly string componentMenu;
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
