// Stands in for the Unity engine (UnityEngine.Resources, TextAsset): text assets read from {root}/Resources,
// every other asset (prefab, texture, sound, ...) a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Gives text assets read from a Resources folder under the application root, trying the path
	/// with .txt, .json and .bytes before the bare path. Any other load gets a blank placeholder
	/// object, cached per path and type.
	/// </summary>
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public TextAsset() { }

		internal TextAsset(string name, byte[] bytes)
		{
			m_Name = name;
			m_Bytes = bytes ?? new byte[0];
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				if (s.Length > 0 && s[0] == '\uFEFF') s = s.Substring(1);
				return s;
			}
		}

		public byte[] bytes { get { return m_Bytes; } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes" };

		internal static TextAsset LoadTextFile(string folder, string path)
		{
			string name = Path.GetFileName(path);
			foreach (string ext in s_TextExtensions)
			{
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file)) return MarkAsset(new TextAsset(name, File.ReadAllBytes(file)));
			}
			string exact = Path.Combine(folder, path);
			if (File.Exists(exact)) return MarkAsset(new TextAsset(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(exact)));
			return null;
		}

		static T MarkAsset<T>(T o) where T : Object
		{
			o.m_IsAsset = true;
			return o;
		}

		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

		// One placeholder per path and type, as the engine gives the same asset to every load of it.
		static Object LoadPlaceholder(string path, Type type)
		{
			string key = path + "|" + (type == null ? string.Empty : type.FullName);
			lock (s_Placeholders)
			{
				Object o;
				if (s_Placeholders.TryGetValue(key, out o) && !o.m_Destroyed) return o;
				o = MakePlaceholder(path, type);
				if ((object)o != null) s_Placeholders[key] = o;
				return o;
			}
		}

		// A blank stand-in for an asset the repository does not hold: a GameObject for a prefab, else an empty object of the asked type.
		internal static Object MakePlaceholder(string path, Type type)
		{
			string name = path == null ? string.Empty : Path.GetFileName(path);
			if (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.m_IsAsset = true;
				go.m_IsPlaceholder = true;
				PrefabLayout.Apply(go);
				if (type != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return go;
			}
			if (type.IsAbstract || type == typeof(TextAsset)) return null;
			Object o;
			try
			{
				o = (Object)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return null;
			}
			o.m_Name = name;
			o.m_IsAsset = true;
			o.m_IsPlaceholder = true;
			return o;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (systemTypeInstance == null || systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				TextAsset ta = LoadTextFile(Path.Combine(Application.Root, "Resources"), path);
				if ((object)ta != null) return ta;
			}
			// A path with no file gets a placeholder here, unlike Unity, whose Resources.Load
			// returns null for a missing asset.
			return LoadPlaceholder(path, systemTypeInstance);
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfTypeAll(type); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			Object[] all = Object.FindObjectsOfTypeAll(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
