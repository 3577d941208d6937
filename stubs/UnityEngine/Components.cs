// Engine stand-in: the built-in components and assets (camera, renderers, materials, textures, audio, animation, particles, physics bodies).
// Nothing is drawn, simulated or heard: each holds the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32, Depth, Default = 7 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// With no object tagged MainCamera, this falls back to any camera, unlike Unity, which
        /// returns null.
        /// </summary>
        public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : FindObjectOfType<Camera>(); } }
        /// <summary>
        /// Always the main camera here; in Unity it is the camera now rendering, and null outside
        /// rendering.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float depth { get; set; }
        /// <summary>
        /// Setting aspect is ignored here, unlike Unity, where the set value overrides the screen
        /// ratio until ResetAspect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public bool useOcclusionCulling { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public void Render() { }
        public bool RenderToCubemap(RenderTexture cubemap, int faceMask) { return true; }
        public void ResetAspect() { }

        Matrix4x4 Projection { get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } }
        /// <summary>
        /// Always a perspective matrix, and a set value is dropped, unlike Unity, which honours
        /// orthographic and a custom matrix.
        /// </summary>
        public Matrix4x4 projectionMatrix { get { return Projection; } set { } }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = Projection * (worldToCameraMatrix * new Vector4(p.x, p.y, p.z, 1f));
            return c.w == 0f ? Vector3.zero : new Vector3((c.x / c.w + 1f) * 0.5f, (c.y / c.w + 1f) * 0.5f, Vector3.Dot(p - transform.position, transform.forward));
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        /// <summary>
        /// Perspective only, ignoring orthographic and rect here, both of which Unity takes into
        /// account.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z, w = h * aspect;
            return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Ray ViewportPointToRay(Vector3 v) { var p = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)); return new Ray(transform.position, p - transform.position); }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
    }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public class Renderer : Component
    {
        Material[] mats = { new Material((Shader)null) };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// True when enabled and active here, unlike Unity, where it means some camera sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        /// <summary>
        /// Returns the shared material itself, so material and sharedMaterial are the same object
        /// here; Unity gives the renderer its own copy on first access.
        /// </summary>
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
        public Material[] sharedMaterials { get { return mats; } set { mats = value; } }
        /// <summary>
        /// A box at the position sized by lossyScale, not the mesh's world bounds that Unity
        /// returns.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; } = -1;
        internal override Component CloneComponent() { var r = (Renderer)base.CloneComponent(); r.mats = mats.Select(m => m == null ? null : new Material(m)).ToArray(); return r; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        /// <summary>
        /// Positions are not stored here; Unity keeps each one for drawing.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) { positionCount = count; }
        public bool useWorldSpace { get; set; } = true;
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        public void Clear() { }
    }
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get; set; }
        /// <summary>
        /// Leaves normals, tangents and colors in place, unlike Unity's Clear, which drops all
        /// vertex data.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
        public void SetTriangles(int[] t, int submesh) { triangles = t; }
        public int[] GetIndices(int submesh) { return triangles; }
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // Only vertices are merged here; triangles, normals and uvs are left as they were,
            // unlike Unity, which combines them all.
            vertices = combine.Where(c => c.mesh != null).SelectMany(c => useMatrices ? c.mesh.vertices.Select(v => c.transform.MultiplyPoint(v)) : c.mesh.vertices).ToArray();
        }
    }
    public struct CombineInstance { public Mesh mesh { get; set; } public int subMeshIndex { get; set; } public Matrix4x4 transform { get; set; } }
    public static class StaticBatchingUtility { public static void Combine(GameObject staticBatchRoot) { } public static void Combine(GameObject[] gos, GameObject root) { } }

    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static float GetGlobalFloat(string name) { return globals.TryGetValue(name, out var v) ? v : 0f; }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        /// <summary>
        /// Kept under its own key, so SetTextureScale("_MainTex") does not change it here, unlike
        /// Unity, where both name the same property.
        /// </summary>
        public Vector2 mainTextureScale { get { return props.TryGetValue("_MainTex_ST", out var v) ? (Vector2)v : Vector2.one; } set { props["_MainTex_ST"] = value; } }
        T Get<T>(string n, T d) { return props.TryGetValue(n, out var v) && v is T t ? t : d; }
        /// <summary>
        /// True for every name here, unlike Unity, which asks the shader.
        /// </summary>
        public bool HasProperty(string n) { return true; }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetFloat(string n, float f) { props[n] = f; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetInt(string n, int i) { props[n] = (float)i; }
        public int GetInt(string n) { return (int)Get(n, 0f); }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTextureOffset(string n, Vector2 o) { props[n + "_Offset"] = o; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_Offset", Vector2.zero); }
        public void SetTextureScale(string n, Vector2 s) { props[n + "_Scale"] = s; }
        public void SetVector(string n, Vector4 v) { props[n] = v; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void EnableKeyword(string k) { props["kw:" + k] = true; }
        public void DisableKeyword(string k) { props.Remove("kw:" + k); }
        public bool IsKeywordEnabled(string k) { return props.ContainsKey("kw:" + k); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        internal Texture2D() : this(2, 2) { }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
        /// <summary>
        /// Out-of-range coordinates are always clamped here; Unity clamps or repeats them according
        /// to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public Color32[] GetPixels32() { return pixels.Select(c => (Color32)c).ToArray(); }
        public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        /// <summary>
        /// Copies nothing here, unlike Unity, which reads the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Compress(bool highQuality) { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Pixels come only from 8-bit RGBA PNGs, read as if no row filter were used. The result is
        /// true even when nothing is read; Unity decodes PNG and JPG and returns false on failure.
        /// </summary>
        public bool LoadImage(byte[] data) { Png.Read(data, this); return true; }
        public byte[] EncodeToPNG() { return Png.Write(this); }
        /// <summary>
        /// PNG bytes here, unlike Unity, which encodes JPEG; quality is ignored.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
    }

    // The PNG file format, as Texture2D.EncodeToPNG and LoadImage need it: RGBA, 8 bits, no filtering.
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        internal static byte[] Write(Texture2D t)
        {
            var raw = new MemoryStream();
            for (int y = t.height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < t.width; x++) { Color32 c = t.GetPixel(x, y); raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            Chunk(png, "IHDR", BigEndian(t.width).Concat(BigEndian(t.height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        internal static void Read(byte[] data, Texture2D t)
        {
            if (data == null || data.Length < 33 || !data.Take(8).SequenceEqual(Signature)) return;
            int w = ReadInt(data, 16), h = ReadInt(data, 20);
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = ReadInt(data, p);
                var type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                if (type == "IDAT") idat.Write(data, p + 8, len);
                p += 12 + len;
            }
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(idat, System.IO.Compression.CompressionMode.Decompress)) zs.CopyTo(raw);
            var b = raw.ToArray();
            t.Resize(w, h);
            if (data[25] != 6 || data[24] != 8 || b.Length < h * (w * 4 + 1)) return;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = y * (w * 4 + 1) + 1 + x * 4;
                    t.SetPixel(x, h - 1 - y, new Color32(b[i], b[i + 1], b[i + 2], b[i + 3]));
                }
        }
        static int ReadInt(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(BigEndian(body.Length), 0, 4);
            s.Write(head, 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(BigEndian((int)Crc(head.Concat(body))), 0, 4);
        }
        static uint Crc(IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in bytes) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public int depth { get; set; }
        public bool isCubemap { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }
    public class Cubemap : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }
    public class Font : Object
    {
        public Material material { get; set; }
        public bool dynamic { get { return true; } }
    }

    public static class ScreenCapture
    {
        // The screen is never drawn: a capture is a blank image of the screen's size, written as PNG to the save folder.
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        /// <summary>
        /// superSize is ignored here; Unity multiplies the image size by it.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, CaptureScreenshotAsTexture().EncodeToPNG());
        }
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }

    public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
    public class GUIStyle { public int fontSize { get; set; } public Color normalTextColor { get; set; } }
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
    }
    public class GUIText : Behaviour
    {
        public Material material { get; set; } = new Material((Shader)null);
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            float half = camera.fieldOfView * 0.5f;
            float halfH = Mathf.Atan(Mathf.Tan(half * Mathf.Deg2Rad) * camera.aspect) * Mathf.Rad2Deg;
            var p = t.position;
            return new[]
            {
                new Plane(t.rotation * Quaternion.Euler(0, -halfH, 0) * Vector3.right, p),
                new Plane(t.rotation * Quaternion.Euler(0, halfH, 0) * Vector3.left, p),
                new Plane(t.rotation * Quaternion.Euler(half, 0, 0) * Vector3.up, p),
                new Plane(t.rotation * Quaternion.Euler(-half, 0, 0) * Vector3.down, p),
                new Plane(t.forward, p + t.forward * camera.nearClipPlane),
                new Plane(-t.forward, p + t.forward * camera.farClipPlane),
            };
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var pl in planes)
            {
                var n = pl.normal;
                var far = new Vector3(n.x >= 0 ? bounds.max.x : bounds.min.x, n.y >= 0 ? bounds.max.y : bounds.min.y, n.z >= 0 ? bounds.max.z : bounds.min.z);
                if (pl.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }
    public class LensFlare : Behaviour { public float brightness { get; set; } = 1f; public Color color { get; set; } = Color.white; public float fadeSpeed { get; set; } }
    public class Projector : Behaviour { public Material material { get; set; } }

    public class AudioClip : Object
    {
        public float length { get; set; }
        /// <summary>
        /// Fixed values here; Unity reports the clip's own sample count and rate.
        /// </summary>
        public int samples { get { return 0; } }
        public int frequency { get { return 44100; } }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }
        public void Play() { isPlaying = clip != null; lastPlayed = clip; }
        /// <summary>
        /// Both delayed plays start at once here, unlike Unity, which waits out the delay.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { lastPlayed = c; }
        public void PlayOneShot(AudioClip c, float volumeScale) { lastPlayed = c; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        /// <summary>
        /// Nothing plays here; Unity creates a temporary object with an AudioSource at the
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class RuntimeAnimatorController : Object { }
    public class Avatar : Object { }
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
        public float length { get; set; }
        public int shortNameHash { get; set; }
        /// <summary>
        /// Always false here; Unity compares the name with the current state.
        /// </summary>
        public bool IsName(string name) { return false; }
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool applyRootMotion { get; set; }
        public string currentState { get; private set; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        /// <summary>
        /// The value is set at once, with no damping, unlike Unity.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void CrossFade(string stateName, float duration) { currentState = stateName; }
        public void Rebind() { parameters.Clear(); }
        /// <summary>
        /// Always reports normalizedTime 1, so any wait for a state to finish ends at once here;
        /// Unity reports the state's real progress.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { normalizedTime = 1f }; }
        public static int StringToHash(string name) { return name.GetHashCode(); }
    }
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        public bool IsPlaying(string name) { return isPlaying; }
    }
    public class AnimationClip : Object { public float length { get; set; } }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }
    // Hermite curve through its keys, as the engine evaluates it.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() { keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }
        /// <summary>
        /// Evaluate ignores both wrap modes and holds the end values, unlike Unity, which loops or
        /// ping-pongs as set.
        /// </summary>
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        /// <summary>
        /// A key at a time already used is added again here; Unity refuses it and returns -1.
        /// </summary>
        public int AddKey(float time, float value) { keys = keys.Append(new Keyframe(time, value)).OrderBy(k => k.time).ToArray(); return Array.FindIndex(keys, k => k.time == time); }
        public int MoveKey(int index, Keyframe key)
        {
            var rest = keys.Where((k, i) => i != index).ToList();
            keys = rest.Append(key).OrderBy(k => k.time).ToArray();
            return Array.IndexOf(keys, key);
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float s = (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (keys[i + 1].time < time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
