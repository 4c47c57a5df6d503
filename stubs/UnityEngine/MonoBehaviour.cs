// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void DoAwake()
        {
            awoken = true;
            Messages.Send(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done, endOfFrame;
        internal int frame;         // resumes no earlier than this frame
        internal double until;      // nor before this time (WaitForSeconds)
        internal Coroutine() { }
    }

    // Message methods (Awake, Start, Update, OnTriggerEnter, ...) found by name at any visibility,
    // most derived first, walking base classes down to MonoBehaviour.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // args 0: a method without parameters; 1: prefer one parameter, else none; 2: the reverse.
        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out var found)) return found;
            MethodInfo none = null, one = null;
            foreach (var t in Cloner.Chain(type))
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null) none = m;
                    if (n == 1 && one == null) one = m;
                }
            return cache[(type, name, args)] = args == 0 ? none : args == 1 ? one ?? none : none ?? one;
        }

        internal static object Call(MonoBehaviour target, MethodInfo m, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object Send(MonoBehaviour target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }
    }
}
