// Stand-in for the Unity engine (UnityEngine) for this project: textures, materials, shaders, renderers, Camera (plain state; nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>Pixels kept in memory (transparent black until set); LoadImage reads the size of a PNG or JPEG.</summary>
	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		byte[] m_encoded;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { this.format = format; }

		Color32[] Pixels
		{
			get
			{
				int n = Math.Max(0, m_width) * Math.Max(0, m_height);
				if (m_pixels == null || m_pixels.Length != n) m_pixels = new Color32[n];
				return m_pixels;
			}
		}

		public bool Resize(int width, int height) { m_width = width; m_height = height; m_pixels = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }

		public Color GetPixel(int x, int y)
		{
			if (m_width <= 0 || m_height <= 0) return Color.clear;
			// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode
			// holds; Unity repeats them when the wrap mode is Repeat.
			x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1);
			return Pixels[y * m_width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			Pixels[y * m_width + x] = color;
		}
		public Color[] GetPixels()
		{
			Color32[] p = Pixels;
			Color[] r = new Color[p.Length];
			for (int i = 0; i < p.Length; i++) r[i] = p[i];
			return r;
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) if (j * blockWidth + i < colors.Length) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels32(Color32[] colors)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}
		/// <summary>
		/// Does nothing: pixels live only in memory here, so set pixels read back without it; Unity
		/// needs Apply to upload the changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		/// <summary>Nothing is rendered, so the read pixels are transparent black.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.clear);
		}

		/// <summary>Keeps the bytes and takes the width and height from a PNG or JPEG header.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			m_encoded = data;
			// Only the size is taken; the pixels are reset to transparent black instead of being
			// decoded from the image as Unity does.
			if (TryReadSize(data, out int w, out int h)) { m_width = w; m_height = h; m_pixels = null; return true; }
			m_width = 8; m_height = 8; m_pixels = null;
			return false;
		}
		/// <summary>
		/// markNonReadable is ignored, so the pixels stay readable; in Unity, true drops the
		/// CPU-side copy of the pixels.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }

		static bool TryReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		/// <summary>A valid PNG (RGBA, 8 bits) of the texture's pixels.</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, m_width), h = Math.Max(1, m_height);
			Color32[] p = Pixels;
			var raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color32 c = (y * m_width + x) < p.Length ? p[y * m_width + x] : default(Color32);
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteBE(ihdr, 0, w); WriteBE(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; WriteBE(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, t), data) ^ 0xFFFFFFFFu;
			byte[] c = new byte[4]; WriteBE(c, 0, (int)crc);
			s.Write(c, 0, 4);
		}
		static uint[] s_crcTable;
		static uint Crc(uint crc, byte[] data)
		{
			if (s_crcTable == null)
			{
				var tbl = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; tbl[n] = c; }
				s_crcTable = tbl;
			}
			foreach (byte b in data) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() : this(256, 256, 0) { }
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; this.depth = depth; }
		public int depth { get; set; }
		public bool useMipMap { get; set; }
		public int antiAliasing { get; set; } = 1;
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Always reports success and holds no GPU resource; Release and DiscardContents likewise
		/// do nothing.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public void DiscardContents() { }
		/// <summary>
		/// Always a new texture here; Unity reuses pooled textures of a matching size, and
		/// ReleaseTemporary, empty here, returns them to that pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a shader here, never null; Unity returns null when no shader of that name
		/// is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name ?? "" }; }
		public bool isSupported => true;
		public int maximumLOD { get; set; } = -1;
		/// <summary>
		/// Fixed at 2000 for every shader here; Unity reports the queue that the shader declares.
		/// </summary>
		public int renderQueue => 2000;
		public static int PropertyToID(string name) { return Animator.StringToHash(name); }
	}

	/// <summary>Holds the values set on it; every property name is taken to exist once set (the standard ones always).</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_values = new Dictionary<string, object>();
		readonly List<string> m_keywords = new List<string>();

		internal Material() : this(Shader.Find("Standard")) { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			m_values = new Dictionary<string, object>(source.m_values);
			m_keywords.AddRange(source.m_keywords);
		}
		/// <summary>
		/// The shader source in contents is ignored here, and the Standard shader is used.
		/// </summary>
		public Material(string contents) { shader = Shader.Find("Standard"); }
		internal override Object CloneEngineObject() { var m = (Material)base.CloneEngineObject(); m.m_values = new Dictionary<string, object>(m_values); return m; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public string[] shaderKeywords { get { return m_keywords.ToArray(); } set { m_keywords.Clear(); if (value != null) m_keywords.AddRange(value); } }
		public int passCount => 1;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		static readonly HashSet<string> s_standard = new HashSet<string> { "_Color", "_MainTex", "_TintColor", "_Cutoff" };
		public bool HasProperty(string propertyName) { return propertyName != null && (s_standard.Contains(propertyName) || m_values.ContainsKey(propertyName) || m_values.ContainsKey(propertyName + "@ST")); }
		/// <summary>
		/// True for any ID in this stub, unlike the string overload; Unity checks whether the
		/// shader has the property.
		/// </summary>
		public bool HasProperty(int nameID) { return true; }

		T Get<T>(string key, T def) { return key != null && m_values.TryGetValue(key, out object v) && v is T t ? t : def; }
		public void SetColor(string propertyName, Color color) { m_values[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" || propertyName == "_TintColor" ? Color.white : Color.clear); }
		public void SetFloat(string propertyName, float value) { m_values[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetInt(string propertyName, int value) { m_values[propertyName] = (float)value; }
		public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { m_values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetTexture(string propertyName, Texture texture) { m_values[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_values[propertyName] = matrix; }
		public Matrix4x4 GetMatrix(string propertyName) { return Get(propertyName, Matrix4x4.identity); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Vector4 st = Get(propertyName + "@ST", new Vector4(1, 1, 0, 0)); st.z = offset.x; st.w = offset.y; m_values[propertyName + "@ST"] = st; }
		public Vector2 GetTextureOffset(string propertyName) { Vector4 st = Get(propertyName + "@ST", new Vector4(1, 1, 0, 0)); return new Vector2(st.z, st.w); }
		public void SetTextureScale(string propertyName, Vector2 scale) { Vector4 st = Get(propertyName + "@ST", new Vector4(1, 1, 0, 0)); st.x = scale.x; st.y = scale.y; m_values[propertyName + "@ST"] = st; }
		public Vector2 GetTextureScale(string propertyName) { Vector4 st = Get(propertyName + "@ST", new Vector4(1, 1, 0, 0)); return new Vector2(st.x, st.y); }
		public void EnableKeyword(string keyword) { if (!m_keywords.Contains(keyword)) m_keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
		public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) m_values = new Dictionary<string, object>(mat.m_values); }
		/// <summary>
		/// Only color is blended here; Unity interpolates every color and float property of the two
		/// materials.
		/// </summary>
		public void Lerp(Material start, Material end, float t) { color = Color.Lerp(start.color, end.color, t); }
	}

	public class Renderer : Component
	{
		bool m_rendererEnabled = true;
		Material[] m_materials = new Material[0];
		[NonSerialized] bool m_instanced;
		public bool enabled { get { return m_rendererEnabled; } set { m_rendererEnabled = value; } }
		/// <summary>
		/// Only checks the enabled flag and the object's activity; Unity's isVisible is true when
		/// some camera renders the renderer.
		/// </summary>
		public bool isVisible => m_rendererEnabled && gameObject != null && gameObject.activeInHierarchy;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public bool useLightProbes { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int lightmapIndex { get; set; } = -1;

		/// <summary>The first shared material; reading material makes the renderer's own copy first, like Unity.</summary>
		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
		public Material material
		{
			get { MakeInstances(); return sharedMaterial; }
			set { sharedMaterial = value; m_instanced = true; }
		}
		public Material[] materials
		{
			get { MakeInstances(); return (Material[])m_materials.Clone(); }
			set { sharedMaterials = value; m_instanced = true; }
		}
		void MakeInstances()
		{
			if (m_instanced) return;
			m_instanced = true;
			if (m_materials.Length == 0) m_materials = new[] { new Material(Shader.Find("Standard")) };
			for (int i = 0; i < m_materials.Length; i++)
				if (m_materials[i] != null) m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
		}

		/// <summary>
		/// A box at the world position, sized by lossyScale rather than by any mesh; Unity's bounds
		/// enclose the rendered geometry.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, transform != null ? transform.lossyScale : Vector3.one);
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[2];
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool loop { get; set; }
		public int positionCount { get { return m_positions.Length; } set { Array.Resize(ref m_positions, Math.Max(0, value)); } }
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_positions.Length) m_positions[index] = position; }
		public Vector3 GetPosition(int index) { return index >= 0 && index < m_positions.Length ? m_positions[index] : Vector3.zero; }
		public void SetPositions(Vector3[] positions) { m_positions = (Vector3[])positions.Clone(); }
		public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_positions.Length); Array.Copy(m_positions, positions, n); return n; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool autodestruct { get; set; }
		public bool emitting { get; set; } = true;
		public float minVertexDistance { get; set; } = 0.1f;
		/// <summary>
		/// Always zero, and Clear does nothing, because no trail points are recorded; Unity counts
		/// the trail's points.
		/// </summary>
		public int positionCount => 0;
		public void Clear() { }
	}

	/// <summary>
	/// A camera with real (simple) projection maths: perspective from fieldOfView, or orthographic from
	/// orthographicSize; the screen is Screen.width x Screen.height, cut by rect.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		float m_aspect = -1f;
		public float aspect { get { return m_aspect > 0f ? m_aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { m_aspect = value; } }
		public void ResetAspect() { m_aspect = -1f; }

		int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
		int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) list.Add(c);
				}
				return list.ToArray();
			}
		}

		// camera space: x right, y up, z forward (distance in front of the camera)
		Vector2 HalfExtentsAt(float z)
		{
			if (orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
			float hy = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(hy * aspect, hy);
		}
		Vector3 ToCameraSpace(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCameraSpace(Vector3 local) { return transform.position + transform.rotation * local; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToCameraSpace(position);
			if (!orthographic && Mathf.Abs(l.z) < 1e-6f) return new Vector3(0.5f, 0.5f, l.z);
			Vector2 he = HalfExtentsAt(orthographic ? 1f : Mathf.Abs(l.z));
			float sx = orthographic ? l.x : l.x * Mathf.Sign(l.z);
			float sy = orthographic ? l.y : l.y * Mathf.Sign(l.z);
			return new Vector3(0.5f + 0.5f * sx / he.x, 0.5f + 0.5f * sy / he.y, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 he = HalfExtentsAt(position.z);
			return FromCameraSpace(new Vector3((position.x - 0.5f) * 2f * he.x, (position.y - 0.5f) * 2f * he.y, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position) { Rect r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0 ? (position.x - r.x) / r.width : 0f, r.height != 0 ? (position.y - r.y) / r.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
				return new Ray(o, transform.forward);
			}
			Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(transform.position, p - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		/// <summary>
		/// Does nothing in this stub; Unity renders the camera's view into its target.
		/// </summary>
		public void Render() { }
	}
}
