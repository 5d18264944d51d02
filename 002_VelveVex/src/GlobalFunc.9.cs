using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;

/// <summary>
/// The tutorial and quest checks, the battle orders and runes, the market sheet and portraits of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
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
}
