// Stand-in for UnityEngine.Resources and its text, audio and animator assets (Unity engine), read from Resources/ beside the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A component type loads the prefab and returns its root's component of that type.
        public static Object Load(string path, Type systemTypeInstance)
        {
            bool comp = typeof(Component).IsAssignableFrom(systemTypeInstance);
            Type kind = comp ? typeof(GameObject) : systemTypeInstance;
            string key = kind.FullName + ":" + path;
            if (!cache.TryGetValue(key, out var o))
            {
                o = LoadFile(path, kind);
                if (o != null) cache[key] = o;
            }
            return comp ? (o as GameObject)?.GetComponent(systemTypeInstance) : o;
        }

        // Each asset directly in the folder (not sub-folders), once, by file name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load<T>(path.TrimEnd('/') + "/" + n)).Where(a => a != null).ToArray();
        }

        static Object LoadFile(string path, Type kind)
        {
            string full = Path.Combine(Root, path), name = Path.GetFileName(full), dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            if (kind.IsAssignableFrom(typeof(GameObject)) && File.Exists(full + ".prefab"))
                return PrefabLoader.Load(full + ".prefab", name);
            if (kind.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in new[] { ".txt", ".tsv", ".csv" })
                    if (File.Exists(full + ext)) return new TextAsset(File.ReadAllText(full + ext)) { name = name };
            if (kind.IsAssignableFrom(typeof(RuntimeAnimatorController)) && File.Exists(full + ".controller"))
            {
                var clips = new List<AnimationClip>();
                foreach (var line in File.ReadAllLines(full + ".controller"))
                {
                    var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (p.Length == 3 && p[0] == "clip")
                        clips.Add(new AnimationClip { name = p[1], length = float.Parse(p[2], CultureInfo.InvariantCulture) });
                }
                return new RuntimeAnimatorController { name = name, animationClips = clips.ToArray() };
            }
            if (kind.IsAssignableFrom(typeof(AudioClip)) && Directory.GetFiles(dir).Any(f => Path.GetFileNameWithoutExtension(f) == name))
                return new AudioClip { name = name };
            return null;
        }
    }

    /// <summary>
    /// Holds only text; Unity's TextAsset also exposes the file's raw contents as bytes, which this
    /// stub lacks.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
    }

    // A placeholder: nothing is decoded or played.
    public class AudioClip : Object { }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }
}
