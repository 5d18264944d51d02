// Stands in for the Unity engine (UnityEngine.AssetBundle, AssetBundleCreateRequest): the repository holds no built
// bundles, so a bundle's assets load as blank placeholders named as asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		Object m_MainAsset;
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		static AssetBundle Make(string name)
		{
			AssetBundle b = new AssetBundle();
			b.m_Name = name ?? string.Empty;
			b.m_IsAsset = true;
			return b;
		}

		public static AssetBundle CreateFromFile(string path)
		{
			// Only checks that the file exists and never reads it, as CreateFromMemoryImmediate
			// accepts any non-null array; Unity returns null for data that is not a bundle.
			if (path == null || !System.IO.File.Exists(path)) return null;
			return Make(System.IO.Path.GetFileNameWithoutExtension(path));
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			if (binary == null) return null;
			return Make(string.Empty);
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_AssetBundle = CreateFromMemoryImmediate(binary);
			return r;
		}

		public Object mainAsset
		{
			get
			{
				if ((object)m_MainAsset == null) m_MainAsset = Resources.MakePlaceholder(m_Name, typeof(GameObject));
				return m_MainAsset;
			}
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			if (m_Destroyed) return null;
			string key = name + "|" + (type == null ? string.Empty : type.FullName);
			Object o;
			if (m_Loaded.TryGetValue(key, out o) && !o.m_Destroyed) return o;
			o = Resources.MakePlaceholder(name, type);
			if ((object)o != null) m_Loaded[key] = o;
			return o;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && (object)m_MainAsset != null) Object.DestroyImmediate(m_MainAsset, true);
			Object.DestroyImmediate(this, true);
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_AssetBundle;
		public AssetBundle assetBundle { get { return m_AssetBundle; } }
	}
}
