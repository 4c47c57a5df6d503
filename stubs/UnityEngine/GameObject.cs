// Stand-in for UnityEngine.GameObject, Component and Behaviour (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly bool isAsset; // part of a loaded prefab: not in the scene, never awake
        internal bool active = true;
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objName = name;
            isAsset = PrefabLoader.loading;
            if (!isAsset) sceneObjects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (!isAsset) sceneComps.Add(c);
        }

        internal void Kill()
        {
            destroyed = true;
            foreach (var c in comps) c.destroyed = true;
            foreach (var ch in transform.children) ch.gameObject.Kill();
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            HierarchyChanged();
        }

        // After activation or re-parenting: wake what became active, stop coroutines of what did not.
        internal void HierarchyChanged()
        {
            if (isAsset) return;
            if (activeInHierarchy) AwakeTree(this);
            else StandIn.StopInactiveCoroutines();
        }

        internal static void AwakeTree(GameObject g)
        {
            if (g.isAsset || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !c.destroyed && g.activeInHierarchy) mb.DoAwake();
            foreach (var ch in g.transform.children.ToArray()) AwakeTree(ch.gameObject);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in rc.types)
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (!isAsset && activeInHierarchy && c is MonoBehaviour mb) mb.DoAwake();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in comps) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }

        // Self first, then children depth-first.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t) r.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, includeInactive, r);
        }

        // "A/B/C": an active scene object named C whose parent is B whose parent is A, at any depth.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (var g in sceneObjects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.objName == parts[i]) { t = t.parentT; i--; }
                if (i < 0) return g;
            }
            return null;
        }

        // Calls the named method on every MonoBehaviour of this (active) object; exceptions are logged.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                var m = Messages.Find(c.GetType(), methodName, value != null ? 1 : 2);
                if (m == null) continue;
                any = true;
                Messages.Call(mb, m, value);
            }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool on = true;
        /// <summary>
        /// Setting this only flips the flag, unlike Unity, where turning a behaviour on or off also
        /// sends it OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get => on; set => on = value; }
        public bool isActiveAndEnabled => on && !destroyed && go.activeInHierarchy;
    }
}
