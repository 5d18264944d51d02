// Stands in for the Unity engine (UnityEngine.Debug): messages to the console (and to the log callback the game registers).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object s_Lock = new object();

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_Lock)
			{
				if (type == LogType.Log) Console.Out.WriteLine(text);
				else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
			}
			Application.CallLogCallback(text, type == LogType.Log ? string.Empty : System.Environment.StackTrace, type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context argument is ignored here; in Unity it ties the console message to that
		/// object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

		/// <summary>
		/// Nothing is drawn by these overloads, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}
}
