// Stand-in for iTween (Pixelplacement's tweening library): MoveTo and Hash only.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 start, end;
    float time, delay, clock;
    string oncomplete;
    GameObject oncompleteTarget;
    bool started, done;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    // Moves target's world position to "position" over "time" s after "delay" s, then sends "oncomplete"
    // to "oncompletetarget" (default target). A new move replaces one still running.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = null;
        foreach (var c in target.GetComponents<iTween>()) if (!c.done) t = c;
        if (t == null) t = target.AddComponent<iTween>();
        t.end = (Vector3)args["position"];
        t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        t.oncomplete = args["oncomplete"] as string;
        t.oncompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        t.clock = 0f;
        t.started = false;
    }

    void Update()
    {
        if (done) return;
        clock += Time.deltaTime;
        if (clock < delay) return;
        if (!started) { started = true; start = transform.position; }
        float k = time > 0f ? Math.Min(1f, (clock - delay) / time) : 1f;
        transform.position = start + (end - start) * k;
        if (k < 1f) return;
        done = true;
        if (!string.IsNullOrEmpty(oncomplete) && oncompleteTarget != null) oncompleteTarget.SendMessage(oncomplete);
        Destroy(this);
    }
}
