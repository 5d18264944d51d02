/*
 * On Init, sets the upgrade time for one tech kind in the shared tech table. It then queues a
 * synchronised upgrade of that tech at one of the local player's buildings of the kind the tech
 * requires.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using Simulator;

public class PvPAction_UpgradeTech : EventTriggerSystem.Action
{
	public int UpgradeTime;			//제어할 업그레이드 타임

	public int Techkind;			// 테크 종류
	
	public override void OnActive()
	{

	}

	public override void Init()
	{
		// 업그레이드 시간 제어
		Dictionary<int, NrPvpTech> dict = NrTSingleton<TablePvpTech>.Instance.GetTable();
		foreach(var data in dict)
		{
			// 테크종류
			if(data.Key != Techkind)
			{
				continue;
			}
			data.Value.upgrade_time = UpgradeTime;
		}
		
		NrPvpTech PvpTech = NrTSingleton<TablePvpTech>.Instance.Get(Techkind, SimBattleStage.battleRoom.Type);
		
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		
		int nBuildingID = 0;
		
		// Ends with the ID of the last building returned; if there is none, the message carries
		// building ID 0.
		foreach ( var buildingData in player.GetBuildingList(PvpTech.require_building_kind) )
		{
			nBuildingID = buildingData.ID;
		}
		
		// 업그레이드 시작
		SimBattleStage.simulator.EnqueSyncMessage(
			new SimMsgUpgradeUnit(
				SimBattleStage.simulator.curSimFrame + 2 ,
				nBuildingID,
				Techkind
			)
		);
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
		return string.Format("{0} 테크를 {1}초 동안 업그레이드 시킨다." , Techkind, UpgradeTime );
	}

}
