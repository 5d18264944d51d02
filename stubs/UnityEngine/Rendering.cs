// Stands in for the Unity engine's rendering (UnityEngine.Renderer, Camera, Material, Shader, Texture, Graphics, GL,
// Gizmos, QualitySettings, SystemInfo, Profiler): keeps what the game sets on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		bool m_CastShadows = true;
		bool m_ReceiveShadows = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material material
		{
			get
			{
				// The shared material itself is returned, so changing it changes every renderer
				// that shares it, where Unity gives this renderer its own copy on first access. A
				// material is made here only when none is there, and it is blank with no shader.
				if (m_Materials.Length == 0 || (object)m_Materials[0] == null) sharedMaterial = new Material((Shader)null);
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
		public Material[] materials
		{
			// Only the array is copied and the materials in it stay shared, where Unity gives each
			// renderer its own copies.
			get { return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; }
		}

		internal override void ResetAfterCopy() { m_Materials = (Material[])m_Materials.Clone(); }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}

		internal override void ResetAfterCopy()
		{
			base.ResetAfterCopy();
			m_Positions = (Vector3[])m_Positions.Clone();
		}
	}

	public class Shader : Object
	{
		static int s_GlobalMaximumLOD = int.MaxValue;

		public static int globalMaximumLOD { get { return s_GlobalMaximumLOD; } set { s_GlobalMaximumLOD = value; } }

		// No graphics device: no shader runs.
		public bool isSupported { get { return false; } }

		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// The repository holds no shaders: each name gives one blank shader, the same on every call.
		public static Shader Find(string name)
		{
			// Unity gives null for a name it cannot find, but here no name is missing, and null is
			// taken as the empty name.
			string key = name ?? string.Empty;
			lock (s_Shaders)
			{
				Shader s;
				if (s_Shaders.TryGetValue(key, out s) && !s.m_Destroyed) return s;
				s = new Shader();
				s.m_Name = key;
				s.m_IsAsset = true;
				s.m_IsPlaceholder = true;
				s_Shaders[key] = s;
				return s;
			}
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		internal Material() { }
		/// <summary>
		/// The shader source in contents is ignored, and the material gets the blank shader kept
		/// for the empty name.
		/// </summary>
		public Material(string contents) { m_Shader = Shader.Find(string.Empty); }
		public Material(Shader shader) { m_Shader = shader; }
		public Material(Material source)
		{
			if ((object)source == null) return;
			m_Name = source.m_Name;
			CopyFrom(source);
		}

		void CopyFrom(Material source)
		{
			m_Shader = source.m_Shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		internal override void OnCloned(Object original) { CopyFrom((Material)original); }

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset
		{
			get { Vector2 v; return m_Offsets.TryGetValue("_MainTex", out v) ? v : Vector2.zero; }
			set { m_Offsets["_MainTex"] = value; }
		}
		public Vector2 mainTextureScale
		{
			get { Vector2 v; return m_Scales.TryGetValue("_MainTex", out v) ? v : Vector2.one; }
			set { m_Scales["_MainTex"] = value; }
		}

		// The stand-in shader has the main color and texture, and every property the game has set.
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public Color GetColor(string propertyName)
		{
			Color c;
			if (m_Colors.TryGetValue(propertyName, out c)) return c;
			return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName)
		{
			float f;
			return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
		}
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		// Nothing is drawn: the pass is set up and reports it may render.
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }

		/// <summary>
		/// Each call makes a new texture with nothing pooled, and ReleaseTemporary destroys it,
		/// where Unity reuses released temporaries.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { Object.DestroyImmediate(temp); }
	}

	public class Font : Object { }

	public class Camera : Behaviour
	{
		int m_CullingMask = -1;
		float m_OrthographicSize = 5f;
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;

		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in AllEnabled())
				{
					if (c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera[] allCameras { get { return AllEnabled().ToArray(); } }

		static List<Camera> AllEnabled()
		{
			List<Camera> list = new List<Camera>();
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component comp in go.m_Components)
				{
					Camera c = comp as Camera;
					if ((object)c != null && !c.m_Destroyed && c.enabled) list.Add(c);
				}
			}
			return list;
		}

		float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
		float HalfHeightAt(float depth)
		{
			return depth * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
		}

		/// <summary>
		/// The projection is always perspective with the fixed 60-degree field of view, so
		/// orthographicSize takes no part, and a point level with the camera (depth 0) maps to
		/// screen 0,0.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float hh = HalfHeightAt(local.z);
			if (hh == 0f) return new Vector3(0f, 0f, local.z);
			float nx = local.x / (hh * Aspect), ny = local.y / hh;
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float hh = HalfHeightAt(position.z);
			float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
			float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
			Vector3 local = new Vector3(nx * hh * Aspect, ny * hh, position.z);
			return t.position + t.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// Nothing is copied and dest keeps its contents, where Unity draws source into it.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public const int TRIANGLE_STRIP = 5;
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Gizmos
	{
		static Color s_Color = Color.white;

		public static Color color { get { return s_Color; } set { s_Color = value; } }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1
	}

	public enum BlendWeights
	{
		OneBone = 1,
		TwoBones = 2,
		FourBones = 4
	}

	public static class QualitySettings
	{
		static int s_Level = 3;
		static int s_AntiAliasing;
		static int s_PixelLightCount = 1;
		static AnisotropicFiltering s_Anisotropic = AnisotropicFiltering.Enable;
		static int s_VSyncCount = 1;
		static BlendWeights s_BlendWeights = BlendWeights.FourBones;

		/// <summary>
		/// Only the index is kept, and antiAliasing, pixelLightCount and the other settings keep
		/// their values, where Unity applies the chosen level's settings.
		/// </summary>
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static int antiAliasing { get { return s_AntiAliasing; } set { s_AntiAliasing = value; } }
		public static int pixelLightCount { get { return s_PixelLightCount; } set { s_PixelLightCount = value; } }
		public static AnisotropicFiltering anisotropicFiltering { get { return s_Anisotropic; } set { s_Anisotropic = value; } }
		public static int vSyncCount { get { return s_VSyncCount; } set { s_VSyncCount = value; } }
		public static BlendWeights blendWeights { get { return s_BlendWeights; } set { s_BlendWeights = value; } }
	}

	// The machine the stand-in runs on, as far as the game asks: no graphics device.
	public static class SystemInfo
	{
		public static int processorCount { get { return System.Environment.ProcessorCount; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return "PC"; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int maxTextureSize { get { return 0; } }
		public static bool supportsImageEffects { get { return false; } }
	}

	public static class Profiler
	{
		public static bool supported { get { return false; } }
		public static uint GetMonoUsedSize() { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
		public static int GetRuntimeMemorySize(Object o) { return 0; }
	}
}
