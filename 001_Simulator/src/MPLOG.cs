using System;
using System.Collections.Generic;

/// <summary>
/// The game's log: Log and LogWarning can be switched off (enableL, enableW); errors always go out.
/// LogErrorOnce writes each message once until LogErrorOnceClear. LogServerError is an error the
/// server side must see, written the same way here.
/// </summary>
public static class MPLOG
{
	public static bool enableL = true;
	public static bool enableW = true;
	public static bool enableE = true;

	private static HashSet<string> s_onceMessages = new HashSet<string>();

	private static string Format(string format, object[] args)
	{
		if (args == null || args.Length == 0)
		{
			return format;
		}
		return string.Format(format, args);
	}

	public static void Log(string format, params object[] args)
	{
		if (enableL)
		{
			UnityEngine.Debug.Log(Format(format, args));
		}
	}

	public static void LogWarning(string format, params object[] args)
	{
		if (enableW)
		{
			UnityEngine.Debug.LogWarning(Format(format, args));
		}
	}

	public static void LogError(string format, params object[] args)
	{
		if (enableE)
		{
			UnityEngine.Debug.LogError(Format(format, args));
		}
	}

	public static void LogServerError(string format, params object[] args)
	{
		UnityEngine.Debug.LogError(Format(format, args));
	}

	public static void LogErrorOnce(string message)
	{
		lock (s_onceMessages)
		{
			if (!s_onceMessages.Add(message))
			{
				return;
			}
		}
		LogError(message);
	}

	public static void LogErrorOnceClear()
	{
		lock (s_onceMessages)
		{
			s_onceMessages.Clear();
		}
	}
}
