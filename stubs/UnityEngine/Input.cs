// Stands in for the Unity engine (UnityEngine.Input, Touch, KeyCode, Screen): a machine with no touches and no keys pressed.
using System;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get { return Vector2.zero; } }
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

		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return s_NoTouches; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool multiTouchEnabled { get { return s_MultiTouchEnabled; } set { s_MultiTouchEnabled = value; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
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
