/*
 * Each Boot gives the game a new temporary data folder, and Restart starts the game again on
 * whatever that folder holds. Before starting, Restart sets the culture and clears the game's
 * self-typed static fields, so no instance from the last run survives. The helpers read open
 * panels and labels and click, then let the game run for a while.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game in-process through its own start, as the host does, on a fresh data folder.
/// </summary>
public static class Game
{
    static string dataPath;

    public static void Boot()
    {
        // A new folder per Boot keeps saves from other tests out. Restart reuses it, so saved data
        // carries across restarts.
        dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Restart();
    }

    /// <summary>Quits and starts again on the same saved data.</summary>
    public static void Restart()
    {
        // This is reset on every start, so a test that switched to another culture cannot change
        // how numbers are formatted in later runs.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        StandIn.Reset(dataPath);
        AppodealAds.Unity.Api.Appodeal.Loaded = true;
        foreach (Type type in typeof(GameMgr).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Every writable static field whose type is its own declaring type is cleared,
                // private ones included. Literal and readonly fields are skipped because they
                // cannot be set this way.
                if (field.FieldType == type && !field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
        }
        StandIn.Boot(typeof(GameMgr).Assembly);
        // Half a second of game time lets startup run before any test step.
        StandIn.Wait(0.5f);
    }

    public static string[] OpenPanels()
    {
        return HostInput.OpenPanels().Select(p => HostInput.Bare(p.gameObject.name)).ToArray();
    }

    public static string Text(string path)
    {
        return HostInput.Find(path).GetComponent<UILabel>().text;
    }

    public static void Click(string path, float wait = 0.5f)
    {
        HostInput.Click(path);
        StandIn.Wait(wait);
    }
}
