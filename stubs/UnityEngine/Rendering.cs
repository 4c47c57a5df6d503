// Stand-ins for Unity's renderers, materials, textures, webcam, audio, animator and GUILayout (Unity engine): placeholders, nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Keeps renderer, material, texture, webcam, audio and GUI state, and draws or plays nothing.
    /// Renderer copies its shared materials once on the first read of material or materials.
    /// Texture2D stores RGBA bytes and encodes them to PNG by hand. AudioSource and GUILayout
    /// record what they are asked to play or draw.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = { new Material(Shader.Find("Standard")) };
        bool own; // materials already copied for this renderer, as Unity's .material does

        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } set => materials = new[] { value }; }

        public Material[] materials
        {
            get
            {
                if (!own) { mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m)); own = true; }
                return (Material[])mats.Clone();
            }
            set { mats = (Material[])value.Clone(); own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        Shader() { }

        // Any name gives a shader of that name.
        public static Shader Find(string name)
        {
            // Unlike Unity, which returns null for a shader it cannot find.
            if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
            name = source.name;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        readonly byte[] px; // RGBA, rows from the bottom
        public TextureFormat format { get; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            px = new byte[width * height * 4];
        }

        // There is no frame buffer: the area read is a blank (opaque black) frame.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, height); y++)
                for (int x = Math.Max(destX, 0); x < Math.Min(destX + (int)source.width, width); x++)
                {
                    int i = (y * width + x) * 4;
                    px[i] = px[i + 1] = px[i + 2] = 0;
                    px[i + 3] = 255;
                }
        }

        public void Apply() { } // nothing to upload

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3, k = 0;
            var raw = new byte[(width * bpp + 1) * height];
            for (int y = height - 1; y >= 0; y--)
            {
                raw[k++] = 0; // filter: none
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < bpp; c++) raw[k++] = px[(y * width + x) * 4 + c];
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, 8 + data.Length, ~crc);
            o.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    // The device has no cameras.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new WebCamDevice[0];
        public string deviceName { get; set; } = "";
        public WebCamTexture(int requestedWidth, int requestedHeight) { width = requestedWidth; height = requestedHeight; }
        /// <summary>
        /// Play and Stop do nothing, unlike Unity, which starts or stops capture from the device.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    // Keeps what it plays: clip and isPlaying for music, the names of one-shot clips in played.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public readonly List<string> played = new List<string>();
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) played.Add(clip.name);
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    // Keeps what it would draw in this frame's OnGUI pass.
    public static class GUILayout
    {
        public static readonly List<string> Drawn = new List<string>();
        /// <summary>
        /// The label is only recorded, unlike Unity, which lays it out and draws it.
        /// </summary>
        public static void Label(string text) => Drawn.Add(text);
    }
}
