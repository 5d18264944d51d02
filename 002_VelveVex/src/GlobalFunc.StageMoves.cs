using UnityEngine;
using Teldetec.Framework.Stage;

/// <summary>
/// The loading panel, the stage moves the dialogs share, the GM button and the FPS counter of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- loading panel
	const string LOADING_PANEL_NAME = "LoadingNew";

	/// <summary>
	/// Shows the loading panel with a tip of PvP (isPvP) or of the territory.
	/// </summary>
	public static void OpenLoadingPanel( bool isPvP )
	{
		LoadingDlg kDlg = UIFormManager.Instance.OpenUIForm<LoadingDlg>( LOADING_PANEL_NAME );
		if ( kDlg != null )
			kDlg.SetData( isPvP );
	}

	/// <summary>
	/// Closes the loading panel through its own Close, which takes its spinner down too.
	/// </summary>
	public static void CloseLoadingPanel()
	{
		LoadingDlg kDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>( LOADING_PANEL_NAME );
		if ( kDlg != null )
			kDlg.Close();
	}

	/// <summary>
	/// Takes the loading panel down for good (it is made again on the next open).
	/// </summary>
	public static void DeleteLoadingPanel()
	{
		LoadingDlg kDlg = UIFormManager.Instance.FindUIForm<LoadingDlg>( LOADING_PANEL_NAME );
		if ( kDlg != null )
			kDlg.Delete();
	}

	/// <summary>
	/// The name of a form from its resource path: the part after the last '/'.
	/// </summary>
	public static string GetClassName( string strPath )
	{
		if ( string.IsNullOrEmpty( strPath ) )
			return string.Empty;
		int index = strPath.LastIndexOf( '/' );
		return index < 0 ? strPath : strPath.Substring( index + 1 );
	}

	// ---------------------------------------------------------------- stages
	/// <summary>
	/// A new lobby stage to move to.
	/// </summary>
	public static AStage GetLobbyStage
	{
		get { return new LobbyStage(); }
	}

	/// <summary>
	/// After a battle: back to the lobby, to the quest map when the battle was a quest
	/// (questMode 1).
	/// </summary>
	public static void MoveStage( int questMode = 0 )
	{
		StageSystem.ReserveMoveStage( questMode == 1 ? new LobbyStage( questMode ) : new LobbyStage() );
	}

	/// <summary>
	/// To the territory (a message box's answer).
	/// </summary>
	public static void MoveTerritoryStage( string userData )
	{
		StageSystem.ReserveMoveStage( new TerritoryStage() );
	}

	/// <summary>
	/// The lobby's camera controller; null outside the lobby.
	/// </summary>
	public static LobbyCameraController Get_LobbyCameraController()
	{
		return Lobby.LOBBY != null ? Lobby.LOBBY.GetLobbyCamera() : null;
	}

	public static void Lobby_SetCameraBlur( bool bActive )
	{
		if ( Lobby.LOBBY != null )
			Lobby.LOBBY.SetCameraBlur( bActive );
	}

	// ---------------------------------------------------------------- GM and FPS
	const string GM_BUTTON_NAME = "GMButton";

	/// <summary>
	/// The GM button shows for the GM levels (98 and above) and is closed for everyone else.
	/// </summary>
	public static void ShowGMButton( int masterLevel )
	{
		if ( masterLevel >= 98 )
			UIFormManager.Instance.OpenUIForm<GMButtonDlg>( GM_BUTTON_NAME );
		else
			UIFormManager.Instance.CloseUIForm<GMButtonDlg>( GM_BUTTON_NAME );
	}

	public static float CurrentFps = 0f;
	static int s_iFpsFrames = 0;
	static float s_fFpsStart = 0f;

	/// <summary>
	/// Starts counting frames for the FPS (shown on the screen while ViewFPS is set).
	/// </summary>
	public static void InitFpsUI()
	{
		s_iFpsFrames = 0;
		s_fFpsStart = Time.realtimeSinceStartup;
		CurrentFps = 0f;
		ViewFPSInit = true;
	}

	/// <summary>
	/// Counts this frame; twice a second the FPS is worked out again.
	/// </summary>
	public static void UpdateFps()
	{
		if ( !ViewFPSInit )
			InitFpsUI();

		++s_iFpsFrames;
		float fElapsed = Time.realtimeSinceStartup - s_fFpsStart;
		if ( fElapsed < 0.5f )
			return;

		CurrentFps = s_iFpsFrames / fElapsed;
		s_iFpsFrames = 0;
		s_fFpsStart = Time.realtimeSinceStartup;
		if ( ViewFPS )
			ScreenPrinter.Print( string.Format( "FPS {0:F1}", CurrentFps ) );
	}
}
