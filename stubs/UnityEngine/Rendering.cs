// Stands in for the Unity engine's rendering (UnityEngine.Renderer, Camera, Material, Shader, Texture, Mesh, Light, ...):
// keeps what the game sets on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return false; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || (object)m_Materials[0] == null) sharedMaterial = new Material((Shader)null);
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
		public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { sharedMaterials = value; } }

		internal override void ResetAfterCopy() { m_Materials = (Material[])m_Materials.Clone(); }
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class MeshFilter : Component { }

	public class Mesh : Object { }

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.m_Name = name;
			s.m_IsAsset = true;
			return s;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;

		public Material(Shader shader) { m_Shader = shader; }
		public Material(Material source)
		{
			if ((object)source != null) m_Shader = source.m_Shader;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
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
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
	}

	public class Font : Object { }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponentInternal(typeof(Camera), false) as Camera;
					if ((object)c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class Light : Behaviour { }
}
