// Plays the Unity player's part: boots the game through its own start, runs frames, hands it the
// taps a person would make (one command a line on standard input) and prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Before the first print, the game's assembly is booted and half a second of waiting passes,
    /// as after each input command in Run.
    /// </summary>
    static void Main()
    {
        StandIn.Boot(typeof(GameMgr).Assembly);
        StandIn.Wait(0.5f);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without echo or print, so an
            // input script can carry notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // "quit" is echoed and then ends the loop with no final print; the end of standard
            // input ends it the same way.
            if (line == "quit") break;
            // Any exception a command throws, such as an unopened panel or a non-numeric argument,
            // is printed as "! message" and the loop goes on; Print runs after every command,
            // failed or not.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            Print();
        }
    }

    static void Run(string line)
    {
        // Only the first space splits, so the argument keeps its spaces; "type ReNameUI/input Ash
        // Ketchum" gives command "type", then Type gets path "ReNameUI/input" and text "Ash
        // Ketchum".
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "click":
                HostInput.Click(arg);
                StandIn.Wait(0.5f);
                break;
            case "type":
                string[] parts = arg.Split(' ', 2);
                HostInput.Type(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                StandIn.Wait(0.5f);
                break;
            case "tap":
                HostInput.Tap(arg);
                StandIn.Wait(0.5f);
                break;
            case "drag":
                HostInput.Drag(float.Parse(arg));
                StandIn.Wait(0.5f);
                break;
            // No wait follows, since HostInput.Throw ends with its own 3-second wait.
            case "throw":
                HostInput.Throw();
                break;
            case "wait":
                StandIn.Wait(float.Parse(arg));
                break;
            // An unknown command only prints the usage, and Main still prints the state after it.
            default:
                Console.WriteLine("! commands: click PATH, type PATH TEXT, tap NAME, drag DX, throw, wait SECONDS, quit");
                break;
        }
    }

    static void Print()
    {
        foreach (Pnl pnl in HostInput.OpenPanels())
        {
            var texts = pnl.GetComponentsInChildren<UILabel>()
                .Where(l => !string.IsNullOrEmpty(l.text))
                .Select(l => l.gameObject.name + "=\"" + l.text + "\"");
            Console.WriteLine("[" + HostInput.Bare(pnl.gameObject.name) + "] " + string.Join(" ", texts));
        }
        // The looping source is taken as the music, matching SoundMgr's music source, which is set
        // to loop.
        AudioSource music = StandIn.All<AudioSource>().FirstOrDefault(a => a.loop);
        if (music != null) Console.WriteLine("music: " + (music.isPlaying ? music.clip.name : "stopped"));
        if (PlayerControl.Instance != null && PlayerControl.Instance.follow != null)
        {
            Vector3 avatar = PlayerControl.Instance.follow.transform.position;
            // The pointer is looked up only while a MainPnl is open, because Find throws when the
            // first name in its path is not an open panel.
            GameObject pointer = HostInput.OpenPanels().Any(p => p is MainPnl) ? HostInput.Find("MainUI/pointer") : null;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "map: avatar {0} camera yaw {1:F1}{2}",
                PlayerControl.Instance.follow.gameObject.name, PlayerControl.Instance.transform.eulerAngles.y,
                pointer == null ? "" : string.Format(CultureInfo.InvariantCulture, " pointer {0:F1}", pointer.transform.eulerAngles.z)));
            foreach (Entity entity in HostInput.Entities())
            {
                // Each entity prints its ray type, name, distance from the avatar to one decimal,
                // and world position.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} {1} {2:F1} at {3}", entity.rayType,
                    HostInput.EntityName(entity), Vector3.Distance(entity.transform.position, avatar), entity.transform.position));
            }
        }
    }
}
