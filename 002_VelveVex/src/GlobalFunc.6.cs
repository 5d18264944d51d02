using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using BaseTable;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;
using Teldetec.Framework.Stage;

/// <summary>
/// The cash prices of GlobalFunc (the jewels that finish a wait at once, or buy what is missing),
/// the farm's yield, the loading panel, the PvP grade texts, the stage moves the dialogs share,
/// the FPS counter and the debug uploads.
/// Prices come from the battle constants: CASH_BUILD_MINUTE, CASH_WORK_MINUTE,
/// CASH_UNITTRAINING_MINUTE, CASH_GENERALTREAT_MINUTE (jewels per started minute left),
/// CASH_FREE_SEC (a wait this short is finished free), CASH_RESOURCE_UNIT (resources one jewel
/// buys), CASH_HORSE (a horse) and CASH_CASHWORKER_DAY (a day of a hired worker).
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- cash prices
	static float CashConstant( string code )
	{
		NrBattleConstant kConstant = NrTSingleton<TableBattleConstant>.Instance.Get( code );
		if ( kConstant == null )
		{
			NDebug.LogError( "battle constant {0} is missing", code );
			return 0f;
		}
		return kConstant.Value;
	}

	/// <summary>
	/// The price of remainSec seconds of waiting at fPerMinute jewels a started minute; nothing for
	/// a wait over or within the free time.
	/// </summary>
	static int CostFromTime( long remainSec, float fPerMinute )
	{
		if ( remainSec <= 0 || remainSec <= (long)CashConstant( "CASH_FREE_SEC" ) )
			return 0;

		long minutes = ( remainSec + 59 ) / 60;
		return Math.Max( 1, (int)Math.Ceiling( minutes * fPerMinute ) );
	}

	/// <summary>
	/// The jewels that finish a building's work (bBuilding) or another work (an item, a horse)
	/// remainSec seconds before it ends.
	/// </summary>
	public static int GetCostZemFromBuild( long remainSec, bool bBuilding = true )
	{
		return CostFromTime( remainSec, CashConstant( bBuilding ? "CASH_BUILD_MINUTE" : "CASH_WORK_MINUTE" ) );
	}

	public static int GetCostZemFromUnitTraining( long remainSec )
	{
		return CostFromTime( remainSec, CashConstant( "CASH_UNITTRAINING_MINUTE" ) );
	}

	/// <summary>
	/// The jewels that finish the treatment of a general remainSec seconds before it ends.
	/// </summary>
	public static int get_gold_from_generaltreat( long remainSec )
	{
		return CostFromTime( remainSec, CashConstant( "CASH_GENERALTREAT_MINUTE" ) );
	}

	/// <summary>
	/// The jewels that buy amount of a missing resource (a started unit costs a whole jewel).
	/// </summary>
	public static int GetCostZemFromResource( long amount )
	{
		float fUnit = CashConstant( "CASH_RESOURCE_UNIT" );
		if ( amount <= 0 || fUnit <= 0f )
			return 0;
		return (int)Math.Ceiling( amount / fUnit );
	}

	public static int GetCostZemFromHorse( int count )
	{
		return count <= 0 ? 0 : (int)Math.Ceiling( count * CashConstant( "CASH_HORSE" ) );
	}

	public static int GetCostZemFromCashWorker( int day )
	{
		return day <= 0 ? 0 : (int)Math.Ceiling( day * CashConstant( "CASH_CASHWORKER_DAY" ) );
	}

	// ---------------------------------------------------------------- farm
	/// <summary>
	/// The gold the farm has made since its production started, up to now (server seconds): its
	/// production rate an hour, twice as fast while accelerated, up to its resource capacity.
	/// </summary>
	public static int calc_farm_gold( long now, CTerritoryBuilding building )
	{
		if ( building == null )
			return 0;

		NrBuildingInfo kInfo = NrTSingleton<TableBuildingInfo>.Instance.Get( building.kind, building.level, NrBuildingInfoType.Origin );
		if ( kInfo == null )
			return 0;

		long start = building.get_production_start_time();
		if ( start <= 0 || now <= start )
			return 0;

		long elapsed = now - start;
		long accelFrom = Math.Max( start, building.GetAccelerateStart() );
		long accelTo = Math.Min( now, building.GetAccelerateEnd() );
		if ( accelTo > accelFrom )
			elapsed += accelTo - accelFrom;

		double gold = kInfo.ProductionRate * elapsed / 3600.0;
		if ( kInfo.CapacityResource > 0 && gold > kInfo.CapacityResource )
			gold = kInfo.CapacityResource;
		return (int)gold;
	}

	// ---------------------------------------------------------------- units
	/// <summary>
	/// Whether the unit table holds the unit of that kind and level for the kind of play.
	/// </summary>
	public static bool CheckUnitInfo( int kind, int level, NrUnitInfoType type )
	{
		return NrTSingleton<TableUnitInfo>.Instance.Get( kind, level, type ) != null;
	}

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

	public static void CloseLoadingPanel()
	{
		UIFormManager.Instance.CloseUIForm<LoadingDlg>( LOADING_PANEL_NAME );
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

	// ---------------------------------------------------------------- PvP grade
	public static string GetPVPGradeText( int grade )
	{
		NrPvPMMR kMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get( grade );
		if ( kMMR == null )
			return string.Empty;
		return ValtaNix.NTextManager.Instance.GetText( kMMR.text_type, kMMR.text_key );
	}

	public static string GetPVPGradeIconText( int grade )
	{
		NrPvPMMR kMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get( grade );
		return kMMR != null ? kMMR.spritename : string.Empty;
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

	// ---------------------------------------------------------------- quests
	/// <summary>
	/// True when the territory tutorial is over: no tutorial step is under way and the tutorial's
	/// quests are complete (the last quest of the tutorial package's main group).
	/// </summary>
	public static bool IsTutorialFinished()
	{
		QuestManager kQuest = NrTSingleton<QuestManager>.Instance;
		if ( kQuest.TutorialInfo.IsTutorial() )
			return false;

		Quest.QuestGroup kGroup = kQuest.GetGroup( (byte)nsQuest.ePackage.TUTORIAL, (byte)nsQuest.eQuestGroup.MAIN );
		if ( kGroup == null || kGroup.GetQuestCount() == 0 )
			return true;

		short lastKind = kGroup.GetQuestKindByIndex( kGroup.GetQuestCount() - 1 );
		return kQuest.IsComplete( (byte)nsQuest.ePackage.TUTORIAL, (byte)nsQuest.eQuestGroup.MAIN, lastKind );
	}

	/// <summary>
	/// Whether the PvP quest whose result was kept before a disconnect ("Complete_Quest_Number")
	/// ended complete ("Complete_Quest_Status" 1).
	/// </summary>
	public static bool Is_PVP_Quest_Complete()
	{
		if ( string.IsNullOrEmpty( PlayerPrefs.GetString( "Complete_Quest_Number", string.Empty ) ) )
			return false;
		return PlayerPrefs.GetInt( "Complete_Quest_Status", 0 ) == 1;
	}

	/// <summary>
	/// Whether battles are worked out by the client's own simulator (every build but the
	/// server-checked one of the project settings).
	/// </summary>
	public static bool IsSimulatorIntegration()
	{
		return ProjectSettings.SimulatorIntegration;
	}

	// ---------------------------------------------------------------- battle
	/// <summary>
	/// Orders every selected unit to the place (or at the unit Priority names; -10000: no target).
	/// </summary>
	public static void SendTargetingUnit( Vector3 endPos, int Priority )
	{
		MainCameraController kCam = GetCamera();
		SimBattleRoom kRoom = SimBattleStage.battleRoom;
		if ( kCam == null || kRoom == null )
			return;

		float x = SyncData.Round3( endPos.x );
		float z = SyncData.Round3( endPos.z );
		foreach ( GameObject kObj in kCam.Get_SelectGameObjList() )
		{
			if ( kObj == null )
				continue;
			UnitController kUnit = kObj.GetComponent<UnitController>();
			if ( kUnit == null || kUnit.obj == null )
				continue;

			GS_PVP_GENERAL_TARGETING_REQ kMsg = new GS_PVP_GENERAL_TARGETING_REQ();
			kMsg.i32RoomID = kRoom.RoomID;
			kMsg.i32UnitID = kUnit.obj.ID;
			kMsg.i32SelUnitID = Priority;
			kMsg.x = x;
			kMsg.y = z;
			if ( kRoom.IsSoloPlay )
				kMsg.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, kMsg );

			if ( kRoom.IsSoloPlay )
				SimBattleStage.simulator.EnqueSyncMessage( new SimMsgUnitTargeting( SimBattleStage.simulator.curSimFrame + 2, kUnit.obj.ID, Priority, x, z ) );
		}
	}

	/// <summary>
	/// The runes the player (uid) brings into the battle: for this player, the runes of the
	/// inventory set in a unit for that kind of battle (state runeType: 1 siege, 2 PvP). The rune
	/// packets of the battle (gs_user_rune_info_nfys) name the other players but carry no runes,
	/// so another player brings none.
	/// </summary>
	public static List<RUNE_INFO> GetUserRuneList( long uid, int runeType )
	{
		List<RUNE_INFO> kList = new List<RUNE_INFO>();
		if ( uid != NrTSingleton<CUser>.Instance.UID )
			return kList;

		foreach ( RUNE_INFO kRune in NrTSingleton<Inventory>.Instance.Runes.Values )
		{
			if ( kRune.unit_kind > 0 && kRune.state == runeType )
				kList.Add( kRune );
		}
		return kList;
	}

	// ---------------------------------------------------------------- market and portraits
	/// <summary>
	/// Asks the server for a new order sheet of the market (the secret market when bSecret), paid
	/// with the refresh price in jewels; the server answers with the new sheet and the cash left.
	/// </summary>
	public static void send_item_order_sheet( bool bSecret )
	{
		if ( bSecret )
		{
			GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY kReq = new GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY();
			kReq.cash = ORDER_SHEET_REFRESH_CASH;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY, kReq );
		}
		else
		{
			GS_ITEM_ORDER_SHEET_GET_NFY kReq = new GS_ITEM_ORDER_SHEET_GET_NFY();
			kReq.cash = ORDER_SHEET_REFRESH_CASH;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_ORDER_SHEET_GET_NFY, kReq );
		}
	}

	/// <summary>
	/// The refresh price of an order sheet, the one the market dialogs show and check.
	/// </summary>
	public const int ORDER_SHEET_REFRESH_CASH = 10;

	/// <summary>
	/// Unloads the portraits of the generals (their pot images) before a battle loads its own.
	/// </summary>
	public static void Unload_GeneralPotBundle()
	{
		foreach ( NrPvPMakeUnitInfo kInfo in NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList( GameDef.eBattleType.pvp ).Values )
		{
			if ( !string.IsNullOrEmpty( kInfo.pot_image ) )
				TsLoaderManager.Instance.Unload( Path.GetFileName( kInfo.pot_image ).ToLower() );
		}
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

	// ---------------------------------------------------------------- system messages of the notify table
	static string NotifyText( string group, int key, string p1, string p2, string p3, string p4 )
	{
		string text = ValtaNix.NTextManager.Instance.GetText( group, key );
		NkUtil.TextRePlaceParam( ref text, text, "param1", p1, "param2", p2, "param3", p3, "param4", p4 );
		return text;
	}

	/// <summary>
	/// The system message of the notify row (its main text, with {param1} ... {param4} filled),
	/// in the row's colour, for its time.
	/// </summary>
	public static void SetSystemMessageParam( int notifyKind, string p1, string p2, string p3, string p4 )
	{
		NrNotifySystemInfo kInfo = NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKind );
		if ( kInfo == null )
			return;
		SetSystemMessage( NotifyText( kInfo.Main_text_type, kInfo.Main_text_idx, p1, p2, p3, p4 ), kInfo.color, kInfo.time_viewing );
	}

	/// <summary>
	/// As SetSystemMessageParam, with the row's explaining sub text under the main text.
	/// </summary>
	public static void SetSystemMessage_exp( int notifyKind, string p1, string p2, string p3, string p4 )
	{
		NrNotifySystemInfo kInfo = NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKind );
		if ( kInfo == null )
			return;
		string text = NotifyText( kInfo.Main_text_type, kInfo.Main_text_idx, p1, p2, p3, p4 );
		if ( !string.IsNullOrEmpty( kInfo.Sub_text_type ) )
			text += "\n" + NotifyText( kInfo.Sub_text_type, kInfo.Sub_text_idx, p1, p2, p3, p4 );
		SetSystemMessage( text, kInfo.color, kInfo.time_viewing );
	}

	// ---------------------------------------------------------------- uploads of debug files
	public enum FTPFileType
	{
		Text,
		Binary,
	}

	/// <summary>
	/// Uploads the file to the folder url of an FTP server (dev builds send their logs and replays
	/// this way). A failure is logged; the game goes on.
	/// </summary>
	public static bool FTPUpload( string url, string user, string password, string filePath, FTPFileType eType )
	{
		if ( string.IsNullOrEmpty( filePath ) || !File.Exists( filePath ) )
		{
			NDebug.LogWarning( "FTPUpload : no file {0}", filePath );
			return false;
		}

		try
		{
#pragma warning disable SYSLIB0014
			FtpWebRequest kRequest = (FtpWebRequest)WebRequest.Create( url.TrimEnd( '/' ) + "/" + Path.GetFileName( filePath ) );
#pragma warning restore SYSLIB0014
			kRequest.Method = WebRequestMethods.Ftp.UploadFile;
			kRequest.Credentials = new NetworkCredential( user, password );
			kRequest.UseBinary = ( eType == FTPFileType.Binary );
			kRequest.Timeout = 10000;

			byte[] data = File.ReadAllBytes( filePath );
			using ( Stream kStream = kRequest.GetRequestStream() )
			{
				kStream.Write( data, 0, data.Length );
			}
			using ( FtpWebResponse kResponse = (FtpWebResponse)kRequest.GetResponse() )
			{
				NDebug.Log( "FTPUpload {0} : {1}", filePath, kResponse.StatusDescription );
			}
			return true;
		}
		catch ( Exception e )
		{
			NDebug.LogWarning( "FTPUpload {0} failed : {1}", filePath, e.Message );
			return false;
		}
	}
}
