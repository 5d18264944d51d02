using System;
using UnityEngine;

/// <summary>
/// Clock helpers. Times are seconds since 1970-01-01 UTC. The server clock is taken from
/// GS_ENCRYPTKEY_NFY: SERVERTIME is the server's time then, UTCSERVERSECOND the server's offset
/// from UTC in seconds, CLIENTTIME the realtimeSinceStartup at receipt; the current server time
/// runs on from there with the local clock.
/// </summary>
public static partial class PublicMethod
{
	public static long SERVERTIME = 0;
	public static long UTCSERVERSECOND = 0;
	public static float CLIENTTIME = 0f;

	static readonly DateTime EPOCH = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

	/// <summary>
	/// Milliseconds of the local clock.
	/// </summary>
	public static long GetTick()
	{
		return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}

	/// <summary>
	/// Milliseconds since 1970 by the local clock.
	/// </summary>
	public static long time_inms()
	{
		return (long)( DateTime.UtcNow - EPOCH ).TotalMilliseconds;
	}

	/// <summary>
	/// Seconds since 1970 by the local clock.
	/// </summary>
	public static long time()
	{
		return (long)( DateTime.UtcNow - EPOCH ).TotalSeconds;
	}

	/// <summary>
	/// The server's time now: its time at the last report plus the seconds run since; the local
	/// clock before any report.
	/// </summary>
	public static long GetServerCurTime()
	{
		if ( SERVERTIME == 0 )
			return time();

		return SERVERTIME + (long)( Time.realtimeSinceStartup - CLIENTTIME );
	}

	/// <summary>
	/// 1970-01-01 00:00 UTC in local time.
	/// </summary>
	public static DateTime localBaseTime()
	{
		return EPOCH.ToLocalTime();
	}

	/// <summary>
	/// A time in seconds as a local date and time.
	/// </summary>
	public static DateTime GetDueDate( long seconds )
	{
		return localBaseTime().AddSeconds( seconds );
	}

	/// <summary>
	/// A time in seconds as the date and time on the server's clock.
	/// </summary>
	public static DateTime GetDueDateServerTime( long seconds )
	{
		return DateTime.SpecifyKind( EPOCH.AddSeconds( seconds + UTCSERVERSECOND ), DateTimeKind.Utc );
	}

	/// <summary>
	/// The server time now plus the given number of days, in seconds.
	/// </summary>
	public static long GetDueDay( int days )
	{
		return GetServerCurTime() + days * 86400L;
	}

	/// <summary>
	/// A date and time on the server's clock, in seconds.
	/// </summary>
	public static long mktime_server( int year, int month, int day, int hour, int minute, int second )
	{
		return mkTime_Server( new DateTime( year, month, day, hour, minute, second, DateTimeKind.Utc ) );
	}

	public static long mkTime_Server( DateTime serverTime )
	{
		DateTime utc = DateTime.SpecifyKind( serverTime, DateTimeKind.Utc );
		return (long)( utc - EPOCH ).TotalSeconds - UTCSERVERSECOND;
	}

	/// <summary>
	/// Today's given hour on the server's clock, in seconds; before that hour, yesterday's.
	/// </summary>
	public static long GetTodayTime( int hour )
	{
		long now = GetServerCurTime();
		DateTime serverNow = GetDueDateServerTime( now );
		long boundary = mktime_server( serverNow.Year, serverNow.Month, serverNow.Day, hour, 0, 0 );
		if ( now < boundary )
			boundary -= 86400L;

		return boundary;
	}

	/// <summary>
	/// True when the day's given hour (server clock) has come since the given time, that is the
	/// time lies before the latest such hour.
	/// </summary>
	public static bool IsOverCurDayHour( int hour, long since )
	{
		return since < GetTodayTime( hour );
	}

	/// <summary>
	/// Splits seconds into days, hours, minutes and seconds; for example 90061 gives 1, 1, 1, 1.
	/// </summary>
	public static void ConvertTime( int totalSeconds, ref int day, ref int hour, ref int minute, ref int second )
	{
		day = totalSeconds / 86400;
		hour = ( totalSeconds % 86400 ) / 3600;
		minute = ( totalSeconds % 3600 ) / 60;
		second = totalSeconds % 60;
	}

	/// <summary>
	/// "rrggbb" to a colour.
	/// </summary>
	public static Color HexToRGB( string hex )
	{
		int r = Convert.ToInt32( hex.Substring( 0, 2 ), 16 );
		int g = Convert.ToInt32( hex.Substring( 2, 2 ), 16 );
		int b = Convert.ToInt32( hex.Substring( 4, 2 ), 16 );
		return new Color( r / 255f, g / 255f, b / 255f );
	}

	/// <summary>
	/// A colour to "rrggbb".
	/// </summary>
	public static string RGBToHex( Color color )
	{
		int r = Mathf.Clamp( Mathf.RoundToInt( color.r * 255f ), 0, 255 );
		int g = Mathf.Clamp( Mathf.RoundToInt( color.g * 255f ), 0, 255 );
		int b = Mathf.Clamp( Mathf.RoundToInt( color.b * 255f ), 0, 255 );
		return string.Format( "{0:x2}{1:x2}{2:x2}", r, g, b );
	}
	/// <summary>
	/// Seconds as "hh:mm:ss" (hours past 24 keep counting); below zero shows as zero.
	/// </summary>
	public static string ConvertTimeDigitString( long seconds )
	{
		if ( seconds < 0 )
			seconds = 0;

		return string.Format( "{0:00}:{1:00}:{2:00}", seconds / 3600, ( seconds % 3600 ) / 60, seconds % 60 );
	}

	public static string ConvertTime( long seconds )
	{
		return ConvertTimeDigitString( seconds );
	}

	/// <summary>
	/// Seconds as days, hours, minutes and seconds, e.g. 93784 gives "1d 2h 3m 4s"; with bShort
	/// only the two largest units that are not zero, e.g. "1d 2h". Below zero shows as "0s".
	/// </summary>
	public static string ConvertTimeShortString( long seconds, bool bShort = false )
	{
		if ( seconds <= 0 )
			return "0s";

		long[] values = new long[] { seconds / 86400, ( seconds % 86400 ) / 3600, ( seconds % 3600 ) / 60, seconds % 60 };
		string[] units = new string[] { "d", "h", "m", "s" };
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		int shown = 0;
		for ( int i = 0; i < values.Length; ++i )
		{
			if ( values[i] == 0 )
				continue;

			if ( text.Length > 0 )
				text.Append( ' ' );
			text.Append( values[i] ).Append( units[i] );
			if ( bShort && ++shown == 2 )
				break;
		}
		return text.ToString();
	}

	/// <summary>
	/// A battle clock: "m:ss", or "h:mm:ss" from an hour up; with bShort the largest units only,
	/// as ConvertTimeShortString.
	/// </summary>
	public static string BattleConvertTimeShortString( int seconds, bool bShort )
	{
		if ( seconds < 0 )
			seconds = 0;

		if ( bShort && seconds >= 3600 )
			return ConvertTimeShortString( seconds, true );

		if ( seconds >= 3600 )
			return string.Format( "{0}:{1:00}:{2:00}", seconds / 3600, ( seconds % 3600 ) / 60, seconds % 60 );

		return string.Format( "{0}:{1:00}", seconds / 60, seconds % 60 );
	}
}
