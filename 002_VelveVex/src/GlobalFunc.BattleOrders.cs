using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;

/// <summary>
/// The battle orders of the selected units and the runes a player brings, of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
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
}
