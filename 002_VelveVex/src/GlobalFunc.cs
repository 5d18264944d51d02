using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Game-wide helpers and state: the build's service type and options (from NBuildSettings), the
/// battle about to be entered (mode and the packet that started it), debug switches, and small
/// helpers shared by the dialogs.
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- build / service
	static BS_ProjectKC ProjectSettings
	{
		get { return NBuildSettings.Instance.GetApplier<BS_ProjectKC>(); }
	}

	public static bool IsDev()
	{
		return ProjectSettings.ServiceType == "dev";
	}

	public static bool IsQA()
	{
		return ProjectSettings.ServiceType == "qa";
	}

	public static bool IsLiveBackUp()
	{
		return ProjectSettings.ServiceType == "livebackup";
	}

	public static bool IsToyLogin()
	{
		return ProjectSettings.ToyLogin;
	}

	public static bool IsFiveRocks()
	{
		return ProjectSettings.FiveRocks;
	}

	public static bool IsLeagueServerJoin()
	{
		return ProjectSettings.LeagueServerJoin;
	}

	/// <summary>
	/// True when the client runs as the loading helper (no patch dialogs, no data load after the
	/// patch).
	/// </summary>
	public static bool GameHelperLoop = false;

	// ---------------------------------------------------------------- battle entry
	/// <summary>
	/// The battle mode SimBattleStage enters: "siege_battle", "siege_guildbattle", "conquest",
	/// "cpu_battle", "pvp_battle", "siege_quest", "pvp_quest", "usemap", "pvp_test", ...
	/// </summary>
	public static string battle_mode = string.Empty;

	/// <summary>
	/// Room and chief of a PvP room, kept across a game server move.
	/// </summary>
	public static int init_rid = 0;
	public static long init_cuid = 0;

	public static bool isMovingServer = false;

	/// <summary>
	/// Set while a targeting request is on its way, so no second one is sent.
	/// </summary>
	public static bool isSendTargeting = false;

	/// <summary>
	/// The user whose shared replay is shown.
	/// </summary>
	public static long SharedReplayUser = 0;

	static int s_iPVP_SelectGeneralKind = 0;

	public static int Get_PVP_SelectGeneralKind()
	{
		return s_iPVP_SelectGeneralKind;
	}

	public static void Set_PVP_SelectGeneralKind( int kind )
	{
		s_iPVP_SelectGeneralKind = kind;
	}

	// ---------------------------------------------------------------- debug switches
	/// <summary>
	/// A positive value replaces the measured destroy percent of a plunder (GM test).
	/// </summary>
	public static int DbgPlunderValue = 0;

	/// <summary>
	/// Seconds a performance test battle runs.
	/// </summary>
	public static int battleTest_time = 0;

	/// <summary>
	/// Path searches counted per player side, shown by the memory check dialog.
	/// </summary>
	public static int[] battleDbg_pathFindCnt = new int[2];

	public static bool ViewFPS = false;
	public static bool ViewFPSInit = false;

	static bool s_bShowRange = false;
	static bool s_bBlindHpBar = false;
	static bool s_bMonitorShakeOff = false;
	static bool s_bIsOpenDisconnectMsg = false;

	public static bool GetShowRange()
	{
		return s_bShowRange;
	}

	public static void SetShowRange( bool bShow )
	{
		s_bShowRange = bShow;
	}

	public static bool GetBlindHpBar()
	{
		return s_bBlindHpBar;
	}

	public static void SetBlindHpBar( bool bBlind )
	{
		s_bBlindHpBar = bBlind;
	}

	public static bool GetMonitorShakeOff()
	{
		return s_bMonitorShakeOff;
	}

	public static void SetMonitorShakeOff( bool bOff )
	{
		s_bMonitorShakeOff = bOff;
	}

	/// <summary>
	/// Set while a disconnect message is shown.
	/// </summary>
	public static void SetIsOpenDisconnectMsg( bool bOpen )
	{
		s_bIsOpenDisconnectMsg = bOpen;
	}

	// ---------------------------------------------------------------- helpers
	/// <summary>
	/// True when the text holds anything but letters, digits and spaces (names may not).
	/// </summary>
	public static bool IsFilterSpecialCharacters( string text )
	{
		if ( string.IsNullOrEmpty( text ) )
			return false;

		foreach ( char c in text )
		{
			if ( !char.IsLetterOrDigit( c ) && c != ' ' )
				return true;
		}
		return false;
	}

	/// <summary>
	/// The id in a portrait URL: the number of the file name, e.g. ".../1234.png" gives 1234;
	/// 0 when there is none.
	/// </summary>
	public static long GetUserIDFromURL( string url )
	{
		return GetIDFromURL( url );
	}

	public static long GetGuildIDFromURL( string url )
	{
		return GetIDFromURL( url );
	}

	static long GetIDFromURL( string url )
	{
		if ( string.IsNullOrEmpty( url ) )
			return 0;

		string strPath = url;
		int iQuery = strPath.IndexOf( '?' );
		if ( iQuery >= 0 )
			strPath = strPath.Substring( 0, iQuery );

		string strName = Path.GetFileNameWithoutExtension( strPath );
		Match kMatch = Regex.Match( strName, "[0-9]+" );
		long id = 0;
		if ( kMatch.Success )
			long.TryParse( kMatch.Value, out id );

		return id;
	}

	/// <summary>
	/// The first entry of a zip archive, unpacked into a stream positioned at its start.
	/// </summary>
	public static MemoryStream UnZipToStream( byte[] zipData )
	{
		MemoryStream kResult = new MemoryStream();
		using ( ZipArchive kArchive = new ZipArchive( new MemoryStream( zipData ), ZipArchiveMode.Read ) )
		{
			if ( kArchive.Entries.Count > 0 )
			{
				using ( Stream kEntry = kArchive.Entries[0].Open() )
				{
					kEntry.CopyTo( kResult );
				}
			}
		}
		kResult.Position = 0;
		return kResult;
	}

	/// <summary>
	/// Seconds as "hh:mm:ss".
	/// </summary>
	public static string TimeToString( int seconds )
	{
		if ( seconds < 0 )
			seconds = 0;

		return string.Format( "{0:D2}:{1:D2}:{2:D2}", seconds / 3600, ( seconds % 3600 ) / 60, seconds % 60 );
	}

	/// <summary>
	/// Turns multi-touch input on or off.
	/// </summary>
	public static void Enable_MultiTouch( bool bEnable )
	{
		Input.multiTouchEnabled = bEnable;
	}

	/// <summary>
	/// The "UI Root (2D)" object.
	/// </summary>
	public static GameObject GetUIRoot()
	{
		return GameObject.Find( "UI Root (2D)" );
	}
	/// <summary>
	/// Schedules a local notification: shown after time_ms milliseconds under the given id (an id
	/// replaces the earlier one of that id).
	/// </summary>
	public static void SendLocalPush( int id, long time_ms, string message )
	{
		NrTSingleton<NrPushManager>.Instance.getNrPush().SendLocalPush( id, time_ms, message );
	}

	public static void CancelLocalPush( int id )
	{
		NrTSingleton<NrPushManager>.Instance.getNrPush().CancelLocalPush( id );
	}

	static GameObject s_kTimerRoot = null;

	/// <summary>
	/// Calls callback(arg) after waitTime seconds, on a timer kept across level loads.
	/// </summary>
	public static void WaitFunc( float waitTime, WaitTimerFunc.TimerCallBackFunc callback, object arg )
	{
		if ( s_kTimerRoot == null )
		{
			s_kTimerRoot = new GameObject( "@WaitTimerFunc" );
			UnityEngine.Object.DontDestroyOnLoad( s_kTimerRoot );
		}

		WaitTimerFunc kTimer = s_kTimerRoot.AddComponent<WaitTimerFunc>();
		kTimer.SetWaitTimerFunc( waitTime, delegate( object timerArg )
		{
			UnityEngine.Object.Destroy( kTimer );
			if ( callback != null )
				callback( timerArg );
		}, arg );
	}
	/// <summary>
	/// The controller of the main camera of the scene; null when the scene has none.
	/// </summary>
	public static MainCameraController GetCamera()
	{
		if ( MainCameraController.CamMain != null )
		{
			MainCameraController kController = MainCameraController.CamMain.GetComponent<MainCameraController>();
			if ( kController != null )
				return kController;
		}
		return (MainCameraController)UnityEngine.Object.FindObjectOfType( typeof(MainCameraController) );
	}
}
