// Stands in for the Unity engine (UnityEngine.Input, Touch, KeyCode, Screen): a machine with no touches and no keys pressed,
// unless a test's own call (SimulateKeyDown, SimulateTouch) gives a key press or a tap for the next frame that EngineLoop runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		internal Vector2 m_Position;

		public Vector2 position { get { return m_Position; } }
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		V = 118,
		RightControl = 305,
		LeftControl = 306
	}

	public static class Input
	{
		static readonly Touch[] s_NoTouches = new Touch[0];
		static bool s_MultiTouchEnabled = true;

		// Given by a test for the next frame; moved to the frame's own state when it begins, and gone when it ends.
		static readonly List<KeyCode> s_NextKeys = new List<KeyCode>();
		static readonly List<Touch> s_NextTouches = new List<Touch>();
		static readonly List<KeyCode> s_Keys = new List<KeyCode>();
		static Touch[] s_Touches = s_NoTouches;
		// Where the last touch was: the mouse position stays there once the finger is lifted, as on a device.
		static Vector3 s_MousePosition = Vector3.zero;

		/// <summary>A key pressed during the next frame (GetKeyDown and GetKey answer it in that frame only).</summary>
		public static void SimulateKeyDown(KeyCode key)
		{
			s_NextKeys.Add(key);
		}

		/// <summary>
		/// A one-finger tap at a screen position during the next frame: a touch there (touchCount, GetTouch, touches),
		/// and the left mouse button held at it as the device reports a touch. Each call before the frame adds a finger.
		/// </summary>
		public static void SimulateTouch(Vector2 screenPosition)
		{
			Touch t = new Touch();
			t.m_Position = screenPosition;
			s_NextTouches.Add(t);
		}

		internal static void BeginFrame()
		{
			s_Keys.Clear();
			s_Keys.AddRange(s_NextKeys);
			s_NextKeys.Clear();
			s_Touches = s_NextTouches.Count > 0 ? s_NextTouches.ToArray() : s_NoTouches;
			s_NextTouches.Clear();
			if (s_Touches.Length > 0) s_MousePosition = s_Touches[0].m_Position;
		}

		internal static void EndFrame()
		{
			s_Keys.Clear();
			s_Touches = s_NoTouches;
		}

		internal static void Reset()
		{
			s_NextKeys.Clear();
			s_NextTouches.Clear();
			s_MousePosition = Vector3.zero;
			EndFrame();
		}

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}
		public static bool multiTouchEnabled { get { return s_MultiTouchEnabled; } set { s_MultiTouchEnabled = value; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Touches.Length > 0; }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		internal const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_Width = 1280;
		static int s_Height = 720;
		static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;
		static int s_SleepTimeout = SleepTimeout.SystemSetting;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static ScreenOrientation orientation { get { return s_Orientation; } set { s_Orientation = value; } }
		public static int sleepTimeout { get { return s_SleepTimeout; } set { s_SleepTimeout = value; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}
}
