// Stands in for the Unity engine's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUIStyle): nothing is drawn,
// no button is pressed and no text is typed, so each control gives back the value it was given.
using System;

namespace UnityEngine
{
	public class GUIStyleState
	{
		Color m_TextColor = Color.black;

		public Color textColor { get { return m_TextColor; } set { m_TextColor = value; } }
	}

	public class GUIStyle
	{
		int m_FontSize;
		readonly GUIStyleState m_Normal = new GUIStyleState();

		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public GUIStyleState normal { get { return m_Normal; } }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
		public static void EndScrollView() { }
		public static string TextArea(string text, GUIStyle style) { return text; }
	}
}
