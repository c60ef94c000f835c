// Stand-in for UnityEngine (Unity 4.6 engine API): assets (materials, textures with PNG load/save, meshes, sprites, clips, fonts, text).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new Shader that carries that name. Unity's Shader.Find returns null
            // when no shader of that name exists.
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Shader shader { get; set; }
        public Color color { get; set; }
        public Texture mainTexture { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14
    }

    // Pixels live in a Color[] buffer, row 0 at the bottom as in Unity; 8-bit channels are rounded
    // to bytes when stored, and formats without alpha read back opaque.
    public class Texture2D : Texture
    {
        Color[] mPixels;
        bool mReadable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Reset(width, height);
        }

        public TextureFormat format { get; private set; }

        void Reset(int w, int h)
        {
            width = w;
            height = h;
            mPixels = new Color[w * h];
        }

        void CheckReadable()
        {
            if (!mReadable)
                throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
        }

        Color Store(Color c)
        {
            c = (Color32)c;
            if (format == TextureFormat.RGB24 || format == TextureFormat.RGB565 || format == TextureFormat.DXT1)
                c.a = 1f;
            return c;
        }

        public Color[] GetPixels()
        {
            CheckReadable();
            return (Color[])mPixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors.Length < mPixels.Length)
                throw new ArgumentException("SetPixels: array size is too small");
            for (int i = 0; i < mPixels.Length; i++)
                mPixels[i] = Store(colors[i]);
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            // This stub only clears the readable flag when asked. In Unity, Apply also uploads the
            // pixels to the GPU and rebuilds mipmaps, neither of which happens here.
            if (makeNoLongerReadable)
                mReadable = false;
        }

        // Nothing is rendered, so there is no screen to copy from: the buffer keeps its pixels.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { CheckReadable(); }

        // Decodes 8-bit non-interlaced PNGs (grey, RGB, palette, grey+alpha, RGBA); for other PNGs
        // only the size is taken and the pixels are blank. Other images are refused.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            // Unity's LoadImage also decodes JPEG data and PNGs with 16-bit channels or
            // interlacing. In this stub a JPEG is refused, and those PNGs load at their size with
            // blank pixels.
            Color[] pixels = DecodePng(data, out w, out h);
            if (w <= 0)
                return false;
            format = TextureFormat.ARGB32;
            mReadable = true;
            Reset(w, h);
            if (pixels != null)
                for (int i = 0; i < pixels.Length; i++)
                    mPixels[i] = Store(pixels[i]);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            CheckReadable();
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * bpp];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = mPixels[y * width + x];
                        int o = 1 + x * bpp;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        if (alpha) row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, width);
            BigEndian(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int o, int v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }

        static int ReadBigEndian(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

        static uint[] mCrcTable;

        static uint Crc(byte[] type, byte[] data)
        {
            if (mCrcTable == null)
            {
                mCrcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    mCrcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in type) crc = mCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = mCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4], crc = new byte[4];
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            BigEndian(len, 0, data.Length);
            BigEndian(crc, 0, (int)Crc(t, data));
            s.Write(len, 0, 4);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            s.Write(crc, 0, 4);
        }

        static Color[] DecodePng(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 33 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71)
                return null;
            int depth = 0, type = 0, interlace = 0;
            byte[] palette = null, trns = null;
            MemoryStream idat = new MemoryStream();
            for (int p = 8; p + 8 <= d.Length;)
            {
                int len = ReadBigEndian(d, p);
                string t = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                if (len < 0 || p + 8 + len > d.Length) break;
                if (t == "IHDR")
                {
                    w = ReadBigEndian(d, p + 8);
                    h = ReadBigEndian(d, p + 12);
                    depth = d[p + 16];
                    type = d[p + 17];
                    interlace = d[p + 20];
                }
                else if (t == "PLTE") palette = Slice(d, p + 8, len);
                else if (t == "tRNS") trns = Slice(d, p + 8, len);
                else if (t == "IDAT") idat.Write(d, p + 8, len);
                else if (t == "IEND") break;
                p += 12 + len;
            }
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (w <= 0 || h <= 0 || depth != 8 || interlace != 0 || channels == 0 || (type == 3 && palette == null))
                return null;
            int stride = w * channels;
            byte[] img = new byte[stride * h];
            try
            {
                using (ZLibStream z = new ZLibStream(new MemoryStream(idat.ToArray()), CompressionMode.Decompress))
                {
                    byte[] prev = new byte[stride], cur = new byte[stride];
                    for (int y = 0; y < h; y++)
                    {
                        int filter = z.ReadByte();
                        z.ReadExactly(cur, 0, stride);
                        for (int i = 0; i < stride; i++)
                        {
                            int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                            int v = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                            cur[i] = (byte)(cur[i] + v);
                        }
                        Array.Copy(cur, 0, img, y * stride, stride);
                        byte[] swap = prev;
                        prev = cur;
                        cur = swap;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            Color[] pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int o = y * stride + x * channels;
                    Color32 c;
                    if (type == 0) c = new Color32(img[o], img[o], img[o], 255);
                    else if (type == 2) c = new Color32(img[o], img[o + 1], img[o + 2], 255);
                    else if (type == 4) c = new Color32(img[o], img[o], img[o], img[o + 1]);
                    else if (type == 6) c = new Color32(img[o], img[o + 1], img[o + 2], img[o + 3]);
                    else
                    {
                        int i = img[o];
                        c = 3 * i + 2 < palette.Length
                            ? new Color32(palette[3 * i], palette[3 * i + 1], palette[3 * i + 2], trns != null && i < trns.Length ? trns[i] : (byte)255)
                            : new Color32(0, 0, 0, 255);
                    }
                    pixels[(h - 1 - y) * w + x] = c;
                }
            }
            return pixels;
        }

        static byte[] Slice(byte[] d, int o, int len)
        {
            byte[] r = new byte[len];
            Array.Copy(d, o, r, 0, len);
            return r;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    public class RenderTexture : Texture
    {
        bool mCreated;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }

        public bool IsCreated() { return mCreated; }

        public bool Create()
        {
            // Create always succeeds and only sets the flag; unlike Unity, no GPU memory is
            // allocated for the texture.
            mCreated = true;
            return true;
        }

        public void Release() { mCreated = false; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    // Arrays are copied in and out as in Unity; setting vertices recalculates the bounds.
    public class Mesh : Object
    {
        Vector3[] mVertices = new Vector3[0];
        Vector3[] mNormals = new Vector3[0];
        Vector2[] mUv = new Vector2[0];
        Color[] mColors = new Color[0];
        int[] mTriangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])mVertices.Clone(); }
            set
            {
                mVertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])value.Clone(); } }
        /// <summary>
        /// These setters store any array as given. Unity rejects normals, uvs or colours whose
        /// length differs from vertexCount, and triangles that index past the vertices, logging an
        /// error instead of assigning.
        /// </summary>
        public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
        public int vertexCount { get { return mVertices.Length; } }
        public Bounds bounds { get; set; }

        public void Clear()
        {
            mVertices = new Vector3[0];
            mNormals = new Vector3[0];
            mUv = new Vector2[0];
            mColors = new Color[0];
            mTriangles = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (mVertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(mVertices[0], Vector3.zero);
            foreach (Vector3 v in mVertices)
                b.Encapsulate(v);
            bounds = b;
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.mVertices = mVertices;
            m.mNormals = mNormals;
            m.mUv = mUv;
            m.mColors = mColors;
            m.mTriangles = mTriangles;
            m.bounds = bounds;
            return m;
        }

        // Appends the meshes into this one; missing normals, uvs and colours are padded (colours white).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            // mergeSubMeshes and each subMeshIndex are ignored, so every triangle of each mesh
            // goes into one list. Unity uses only the triangles of the chosen subMeshIndex, and
            // with mergeSubMeshes false gives each instance its own submesh.
            List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Color> cols = new List<Color>();
            List<int> tris = new List<int>();
            bool anyNormals = false, anyUv = false, anyColors = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                anyNormals |= ci.mesh.mNormals.Length > 0;
                anyUv |= ci.mesh.mUv.Length > 0;
                anyColors |= ci.mesh.mColors.Length > 0;
            }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count, n = m.mVertices.Length;
                for (int i = 0; i < n; i++)
                {
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m.mVertices[i]) : m.mVertices[i]);
                    if (anyNormals)
                    {
                        Vector3 nv = i < m.mNormals.Length ? m.mNormals[i] : Vector3.zero;
                        norms.Add(useMatrices ? ci.transform.MultiplyVector(nv).normalized : nv);
                    }
                    if (anyUv) uvs.Add(i < m.mUv.Length ? m.mUv[i] : Vector2.zero);
                    if (anyColors) cols.Add(i < m.mColors.Length ? m.mColors[i] : Color.white);
                }
                foreach (int t in m.mTriangles)
                    tris.Add(t + offset);
            }
            mVertices = verts.ToArray();
            mNormals = norms.ToArray();
            mUv = uvs.ToArray();
            mColors = cols.ToArray();
            mTriangles = tris.ToArray();
            RecalculateBounds();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }

        // pivot is relative to the rect (0.5, 0.5 is the centre); bounds are in world units.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
            s.bounds = new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f), size);
            return s;
        }
    }

    public class AudioClip : Object
    {
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            // _3D and stream are ignored and no sample data is held, only the sizes. In Unity
            // those arguments make a 3D or a streamed clip.
            AudioClip c = new AudioClip();
            c.name = name;
            c.samples = lengthSamples;
            c.channels = channels;
            c.frequency = frequency;
            return c;
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public Material material { get; set; }
    }

    public class TextAsset : Object
    {
        byte[] mBytes;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        public TextAsset(byte[] bytes) { mBytes = bytes; }

        // The text is the UTF-8 content without a byte order mark.
        public string text
        {
            get
            {
                int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
            }
        }

        public byte[] bytes { get { return (byte[])mBytes.Clone(); } }
    }
}
