// Stands in for the Unity engine (UnityEngine.Application): data folders under GAME_DATA_ROOT (else <cwd>/GameData),
// platform, level loading, quit, and the address a page would open at in the browser (logged).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10,
		Korean = 23
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_LogCallback;
		static string s_LoadedLevelName = string.Empty;
		static int s_LoadedLevel;
		static readonly List<string> s_Levels = new List<string>();
		static int s_TargetFrameRate = -1;
		static bool s_RunInBackground;

		internal static string Root
		{
			get
			{
				string root = System.Environment.GetEnvironmentVariable("GAME_DATA_ROOT");
				if (string.IsNullOrEmpty(root)) root = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
				return root;
			}
		}

		// The engine makes the writable folders before the game asks for them.
		public static string persistentDataPath { get { return Writable(Path.Combine(Root, "Persistent")); } }
		public static string streamingAssetsPath { get { return Path.Combine(Root, "StreamingAssets"); } }
		public static string dataPath { get { return Path.Combine(Root, "Data"); } }
		public static string temporaryCachePath { get { return Writable(Path.Combine(Root, "Cache")); } }

		static string Writable(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Fixed values in this stub: Unity reports the real platform, whether it runs in the
		/// editor, and the project's own version and product name.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return string.Empty; } }

		public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }
		public static bool runInBackground { get { return s_RunInBackground; } set { s_RunInBackground = value; } }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		public static void Quit() { EngineLoop.QuitRequested = true; }
		// No browser on this machine: the address it would be handed is logged.
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void LoadLevel(string name) { EngineLoop.RequestLevel(name, null); }
		public static void LoadLevel(int index) { EngineLoop.RequestLevel(LevelName(index), null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = false;
			op.m_Progress = 0f;
			EngineLoop.RequestLevel(levelName, op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(LevelName(index)); }

		static string LevelName(int index)
		{
			// Unity loads a level by its build-settings index; this stub only knows names already
			// loaded through SetLoadedLevel and passes any other index on as its digits, so 3
			// becomes the level name "3".
			return index >= 0 && index < s_Levels.Count ? s_Levels[index] : index.ToString();
		}

		internal static int SetLoadedLevel(string name)
		{
			int index = s_Levels.IndexOf(name);
			if (index < 0)
			{
				s_Levels.Add(name);
				index = s_Levels.Count - 1;
			}
			s_LoadedLevelName = name;
			s_LoadedLevel = index;
			return index;
		}

		internal static void ResetState()
		{
			s_LoadedLevelName = string.Empty;
			s_LoadedLevel = 0;
			s_Levels.Clear();
			s_TargetFrameRate = -1;
			s_RunInBackground = false;
			s_LogCallback = null;
		}

		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

		internal static void CallLogCallback(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = s_LogCallback;
			if (cb == null) return;
			try
			{
				cb(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}
	}
}
