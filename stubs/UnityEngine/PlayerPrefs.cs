// Stands in for the Unity engine (UnityEngine.PlayerPrefs): kept in {root}/Persistent/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, KeyValuePair<char, string>> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = new Dictionary<string, KeyValuePair<char, string>>();
					s_LoadedFrom = path;
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3 || parts[0].Length != 1) continue;
							s_Values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
						}
					}
				}
				return s_Values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each change rewrites the whole file at once, where Unity holds changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, char type, string value)
		{
			lock (s_Lock)
			{
				Values[key] = new KeyValuePair<char, string>(type, value ?? string.Empty);
				Write();
			}
		}

		static bool TryGet(string key, char type, out string value)
		{
			lock (s_Lock)
			{
				KeyValuePair<char, string> kv;
				if (key != null && Values.TryGetValue(key, out kv) && kv.Key == type)
				{
					value = kv.Value;
					return true;
				}
			}
			value = null;
			return false;
		}

		static void Write()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in s_Values)
			{
				sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int v;
			if (TryGet(key, 'i', out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
			return defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string s;
			float v;
			if (TryGet(key, 'f', out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return v;
			return defaultValue;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string s;
			return TryGet(key, 's', out s) ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock) return key != null && Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				if (key != null && Values.Remove(key)) Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Values.Clear();
				Write();
			}
		}

		/// <summary>
		/// Since every change is already on disk, this only rewrites the values loaded from the
		/// current path, and does nothing when none are loaded.
		/// </summary>
		public static void Save()
		{
			lock (s_Lock)
			{
				if (s_Values != null && s_LoadedFrom == FilePath) Write();
			}
		}

		internal static void ResetCache()
		{
			lock (s_Lock)
			{
				s_Values = null;
				s_LoadedFrom = null;
			}
		}
	}
}
