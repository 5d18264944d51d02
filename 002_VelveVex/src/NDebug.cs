using UnityEngine;

/// <summary>
/// The game's log: plain and warning messages can be switched off (MainFramework does so below
/// master level 98); errors are always written. A message with arguments is a format string.
/// </summary>
public static class NDebug
{
	public static bool EnableNormal = true;
	public static bool EnableWarning = true;

	static string Format( object message, object[] args )
	{
		string strMessage = message == null ? "null" : message.ToString();
		if ( args == null || args.Length == 0 )
			return strMessage;

		return string.Format( strMessage, args );
	}

	public static void Log( object message )
	{
		if ( EnableNormal )
			Debug.Log( Format( message, null ) );
	}

	public static void Log( string format, params object[] args )
	{
		if ( EnableNormal )
			Debug.Log( Format( format, args ) );
	}

	public static void LogWarning( object message )
	{
		if ( EnableWarning )
			Debug.LogWarning( Format( message, null ) );
	}

	public static void LogWarning( string format, params object[] args )
	{
		if ( EnableWarning )
			Debug.LogWarning( Format( format, args ) );
	}

	public static void LogError( object message )
	{
		Debug.LogError( Format( message, null ) );
	}

	public static void LogError( string format, params object[] args )
	{
		Debug.LogError( Format( format, args ) );
	}
}
