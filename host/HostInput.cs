// The host's taps, typing, drags and throws, made through the engine stand-in's input the way a
// person's finger would reach the game; shared by the host and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class HostInput
{
    public static string Bare(string name)
    {
        return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;
    }

    public static IEnumerable<Pnl> OpenPanels()
    {
        return StandIn.All<Pnl>().Where(p => p.gameObject.activeInHierarchy);
    }

    public static IEnumerable<Entity> Entities()
    {
        return StandIn.All<Entity>();
    }

    public static string EntityName(Entity entity)
    {
        if (entity.cfg is CfgSprites) return ((CfgSprites)entity.cfg).name;
        if (entity.cfg is CfgMonsters) return ((CfgMonsters)entity.cfg).name;
        return entity.gameObject.name;
    }

    /// <summary>
    /// Finds a visible UI object by a path of names such as "MainUI/lureBtn": the first name is an
    /// open panel, each further name the nearest visible object of that name below the last.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        Pnl pnl = OpenPanels().LastOrDefault(p => Bare(p.gameObject.name) == names[0]);
        if (pnl == null) throw new ArgumentException(names[0] + " is not open");
        Transform found = pnl.transform;
        for (int i = 1; i < names.Length; i++)
        {
            found = Below(found, names[i]);
            if (found == null) throw new ArgumentException(path + " is not shown");
        }
        return found.gameObject;
    }

    static Transform Below(Transform parent, string name)
    {
        var queue = new Queue<Transform>();
        queue.Enqueue(parent);
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (!child.gameObject.activeInHierarchy) continue;
                if (Bare(child.name) == name) return child;
                queue.Enqueue(child);
            }
        }
        return null;
    }

    public static void Click(string path)
    {
        Find(path).SendMessage("OnClick");
    }

    public static void Type(string path, string text)
    {
        GameObject go = Find(path);
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        go.GetComponent<UIInput>().value = text;
    }

    public static void Tap(string name)
    {
        Entity entity = Entities().FirstOrDefault(e => string.Equals(EntityName(e), name, StringComparison.OrdinalIgnoreCase))
            ?? Entities().FirstOrDefault(e => EntityName(e).StartsWith(name, StringComparison.OrdinalIgnoreCase));
        if (entity == null) throw new ArgumentException("no " + name + " on the map");
        StandIn.Tap(PlayerControl.Instance.mainCamera.WorldToScreenPoint(entity.transform.position));
    }

    public static void Drag(float dx)
    {
        Vector2 at = new Vector2(Screen.width / 2, Screen.height / 2);
        StandIn.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = at });
        StandIn.Step();
        StandIn.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = at + new Vector2(dx, 0), deltaPosition = new Vector2(dx, 0) });
        StandIn.Step();
        StandIn.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = at + new Vector2(dx, 0) });
    }

    /// <summary>
    /// Presses the ball in the catch view, swipes and lets go over the creature, then lets the
    /// ball fly and land.
    /// </summary>
    public static void Throw()
    {
        if (Collect.Instance == null) throw new ArgumentException("the catch view is not open");
        Camera cam = Collect.Instance.gyroCamera;
        Vector3 ball = cam.WorldToScreenPoint(Collect.Instance.pokeball.transform.position);
        Vector3 target = Collect.Instance.GetSceen();
        StandIn.SetPointer(ball, true);
        StandIn.Step(2);
        StandIn.SetPointer((ball + target) / 2, true);
        StandIn.Step();
        StandIn.SetPointer(target, true);
        StandIn.Step();
        StandIn.SetPointer(target, false);
        StandIn.Wait(3f);
    }
}
