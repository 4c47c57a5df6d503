// Stand-in for the Unity player's loop (stand-in only): boot, frames, coroutines, input for the next frame, reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        public static float FrameTime = 1f / 30f;
        internal static int frame;
        internal static double time;
        static readonly List<Coroutine> routines = new List<Coroutine>();

        // Runs every static [RuntimeInitializeOnLoadMethod] method of the game, then one frame.
        public static void Boot(Assembly game)
        {
            foreach (var t in game.GetTypes())
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                    {
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    }
            Step();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // Whole frames until that much frame time has passed.
        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        // Mouse down at that point on the next frame, held, up the frame after.
        public static void Tap(Vector2 screen)
        {
            Input.Queue(screen, true);
            Input.Queue(screen, false);
        }

        // Pointer state for one coming frame (calls queue up, one frame each).
        public static void SetPointer(Vector2 screen, bool down) => Input.Queue(screen, down);

        // Touches for the next frame only.
        public static void SetTouches(params Touch[] touches) => Input.nextTouches = touches;

        // Every live component of type T on scene objects, active or not, in creation order.
        public static List<T> All<T>() where T : Component
        {
            var r = new List<T>();
            foreach (var c in Object.sceneComps) if (c is T t && !c.destroyed) r.Add(t);
            return r;
        }

        public static void Reset(string dataPath)
        {
            foreach (var g in Object.sceneObjects.ToArray()) g.Kill();
            Object.sceneObjects.Clear();
            Object.sceneComps.Clear();
            Object.pendingDestroy.Clear();
            routines.Clear();
            Input.Clear();
            frame = 0;
            time = 0;
            Resources.ClearCache();
            GUILayout.Drawn.Clear();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.width = 1080;
            Screen.height = 1920;
        }

        static void Frame()
        {
            frame++;
            time += FrameTime;
            Input.NextFrame();
            var snap = new List<MonoBehaviour>();
            foreach (var c in Object.sceneComps) if (c is MonoBehaviour mb && !mb.destroyed) snap.Add(mb);
            foreach (var mb in snap)
                if (!mb.started && mb.isActiveAndEnabled) RunStart(mb);
            Each(snap, "Update");
            RunCoroutines(false);
            Each(snap, "LateUpdate");
            // Physics steps here after LateUpdate, once per frame by FrameTime; Unity runs its
            // fixed-step physics before Update.
            try { Physics.Step(FrameTime); }
            catch (Exception e) { Debug.LogException(e); }
            GUILayout.Drawn.Clear();
            // Called once per frame here; Unity may call OnGUI several times a frame, once for
            // each GUI event.
            Each(snap, "OnGUI");
            RunCoroutines(true);
            var dead = Object.pendingDestroy.ToArray();
            Object.pendingDestroy.Clear();
            foreach (var o in dead) Object.DestroyNow(o);
            routines.RemoveAll(c => c.done);
            Object.sceneComps.RemoveAll(c => c.destroyed);
            Object.sceneObjects.RemoveAll(g => g.destroyed);
        }

        static void Each(List<MonoBehaviour> snap, string message)
        {
            foreach (var mb in snap)
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, message);
        }

        static void RunStart(MonoBehaviour mb)
        {
            mb.started = true;
            if (!mb.awoken) mb.DoAwake();
            if (Messages.Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
        }

        // Runs to the first yield at once, as Unity does.
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, root = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (var c in routines)
                if (Object.Dead(c.owner) || !c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                if (Object.Dead(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (frame < c.frame || time + 1e-5 < c.until) continue;
                Advance(c);
            }
        }

        // The game yields null, WaitForSeconds and WaitForEndOfFrame.
        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.root.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
            if (!more) { c.done = true; return; }
            // Any other yielded value, such as a nested IEnumerator or a Coroutine, only waits one
            // frame here, where Unity would wait for that routine to finish.
            object y = c.root.Current;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.frame = c.endOfFrame ? frame : frame + 1;
            c.until = y is WaitForSeconds w ? time + w.seconds : 0;
        }
    }
}
