// Stands in for the Unity engine (UnityEngine.Application): data folders under GAME_DATA_ROOT (else <cwd>/GameData),
// platform, level loading and quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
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

		public static string persistentDataPath { get { return Path.Combine(Root, "Persistent"); } }
		public static string streamingAssetsPath { get { return Path.Combine(Root, "StreamingAssets"); } }
		public static string dataPath { get { return Path.Combine(Root, "Data"); } }
		public static string temporaryCachePath { get { return Path.Combine(Root, "Cache"); } }

		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static string bundleIdentifier { get { return string.Empty; } }
		public static string productName { get { return string.Empty; } }
		public static string companyName { get { return string.Empty; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }
		public static bool runInBackground { get { return s_RunInBackground; } set { s_RunInBackground = value; } }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static int levelCount { get { return s_Levels.Count; } }

		public static void Quit() { EngineLoop.QuitRequested = true; }
		public static void OpenURL(string url) { }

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
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogCallback = handler; }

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
