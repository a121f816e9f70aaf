// Stand-in for the Unity engine: assets (textures, sprites, materials, text, audio clips), Resources and ScreenCapture.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, DXT5 = 12 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        public int width { get { return _width; } }
        public int height { get { return _height; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    // Pixels are not kept: a texture is its size (read from PNG/JPEG headers by LoadImage).
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Does nothing here, since no pixels are kept; Unity uploads the texture's pixel changes
        /// to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            bool ok = ImageFile.Size(data, out w, out h);
            _width = ok ? w : 8;
            _height = ok ? h : 8;
            return ok;
        }

        /// <summary>
        /// Gives a blank transparent PNG of the texture's size, whereas Unity encodes the texture's
        /// actual pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return ImageFile.BlankPng(_width, _height);
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;

        public Texture2D texture { get { return _texture; } }
        public Rect rect { get { return _rect; } }
        public Vector2 pivot { get { return _pivot; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s._texture = texture;
            s._rect = rect;
            s._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return s;
        }

        /// <summary>
        /// pixelsPerUnit is ignored here; Unity uses it to set the sprite's size in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Always returns a shader with the requested name; Unity returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s._name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            _name = shader == null ? "" : shader.name;
        }

        /// <summary>
        /// Copies only the name, whereas Unity's copy constructor copies the shader and all its
        /// properties.
        /// </summary>
        public Material(Material source)
        {
            _name = source == null ? "" : source.name;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return _bytes; } }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Always 0 here; Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    // Resources.Load reads text assets from <output>/Resources/<path>.<any ext>; art, sound and materials that are
    // missing come back as blank placeholders named after the path, one per path and type.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            _cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            string file = FindFile(path);
            // When T is Object this branch is taken too, so untyped Load yields a TextAsset or
            // null, never a texture or other asset as Unity would.
            if (t.IsAssignableFrom(typeof(TextAsset)))
            {
                if (file == null) return null;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset._name = Path.GetFileNameWithoutExtension(file);
                return (T)(Object)asset;
            }
            string key = t.Name + ":" + path;
            Object cached;
            if (_cache.TryGetValue(key, out cached)) return (T)cached;
            Object made = null;
            if (t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(100, 100);
                if (file != null) tex.LoadImage(File.ReadAllBytes(file));
                made = tex;
                if (t == typeof(Sprite)) made = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (t == typeof(AudioClip))
            {
                made = new AudioClip();
            }
            else if (t == typeof(Material))
            {
                made = new Material((Shader)null);
            }
            // Missing art, audio or materials come back as placeholders here, unlike Unity, which
            // returns null for a missing asset.
            if (made == null) return null;
            made._name = path;
            _cache[key] = made;
            return (T)made;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, stem + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) return f;
            }
            return null;
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            return new Texture2D(Screen.width, Screen.height);
        }
    }

    // Image headers: PNG and JPEG sizes, and a blank (transparent) PNG of a given size.
    internal static class ImageFile
    {
        internal static bool Size(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length && d[i] == 0xFF)
            {
                int marker = d[i + 1];
                int len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }

        internal static byte[] BlankPng(int w, int h)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, w);
            BigEndian(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }
}
