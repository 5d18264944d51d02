/*
 * On Init, sends every non-worker soldier, general and mechanic unit of one player slot toward a
 * cell, as an attack move or a plain move. Two slot settings are read. BuildingPlayerNumber
 * resolves a first uid, which is also the fallback when UserNumber is outside 1 to 4. Each unit
 * gets its own synchronised targeting message, stamped two simulation frames ahead.
 */
using System;
using System.Collections.Generic;
using Simulator;

public class PvPAction_UnitMove : EventTriggerSystem.Action
{
	public int X;

	public int Y;

	public int UserNumber = 2;		// 1 : 본인, 2: 상대 (몇번 유저의 유닛을 가동시킬것인가 )

	public int BuildingPlayerNumber = 1;	// 1 : 본인, 2: 상대 ( 몇번 유저가 가까운 적을 탐색할 것인가? )

	public bool isAttackMove = true;			// true : 공격 모드로 이동, false : 이동 모드로 이동

	private Int16 selUnitID = -10000;

	public override void OnActive()
	{

	}

	public override void Init()
	{
		int targetUid = 1;
		switch ( BuildingPlayerNumber )
		{
		case 1:
			targetUid = (int)NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			targetUid = - 2;
			break;
		case 3:
			targetUid = -3;
			break;
		case 4:
			targetUid = -4;
			break;
		}

		// An attack move puts -10000 in the selUnitID slot of each message and a plain move puts
		// -1.
		selUnitID = isAttackMove == true ? (Int16)(-10000) : (Int16)(-1);
		BattlePlayer playerX = SimBattleStage.battleRoom.GetPlayer(targetUid);


		// Starting from targetUid means an unrecognised UserNumber moves the units of the
		// building-player slot instead: UserNumber 5 with BuildingPlayerNumber 2 uses -2.
		int uid = targetUid;
		switch ( UserNumber )
		{
		case 1:
			uid = (int)NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			uid = -2;
			break;
		case 3:
			uid = -3;
			break;
		case 4:
			uid = -4;
			break;
		}

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);

		var list = new List<BattleUnit>();

		for ( int i = 0; i < player.GetSoldierList().Count; ++i )
		{
			BattleUnit soldier = player.GetSoldierList()[i];
			list.Add(soldier);
		}

		for ( int i = 0; i < player.GetGeneralList().Count; ++i )
		{
			BattleUnit general = player.GetGeneralList()[i];
			list.Add(general);
		}
		
		for ( int i = 0; i < player.GetMechanicList().Count; ++i )
		{
			BattleUnit mechanic = player.GetMechanicList()[i];
			list.Add(mechanic);
		}
		
		for ( int i = 0; i < list.Count; ++i )
		{
			// Workers are left where they are.
			if ( true == GameDef.IsWorker(list[i].Kind) )
			{
				continue;
			}
			SimBattleStage.simulator.EnqueSyncMessage(
				new SimMsgUnitTargeting(
					SimBattleStage.simulator.curSimFrame + 2,
					list[i].ID,
					selUnitID,
					X,
					Y
				)
			);
		}
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("{0} 유저의 유닛들을 X:{1}, Y:{2}로 이동시킨다" , UserNumber, X, Y);
	}
}
