/*
 * Overrides the production time of one unit or building kind in the PvP quest tables. OnActive
 * looks Code up first as a building and, if that gives a negative kind, as a unit. Init then
 * writes MakeTime into the matching entries of the PvP quest make-unit table and the PvP building
 * table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPAction_MakeTimeControl : EventTriggerSystem.Action {
	public string Code = string.Empty;
	public int MakeTime = 0;
	int kind = 0;


	public override void OnActive() {
		kind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(Code, BaseTable.NrBuildingInfoType.UNIT);
		if (kind < 0)
		{

			kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(Code, BaseTable.NrUnitInfoType.UNIT);
		}
	}

	public override void Init() {
		Dictionary<int, BaseTable.NrPvPMakeUnitInfo> table = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.GetUnitList(GameDef.eBattleType.PVP_QUEST);
		foreach (KeyValuePair<int, BaseTable.NrPvPMakeUnitInfo> s in table)
		{
			if (s.Key != kind)
				continue;
			
			// First, regular and remaining time all receive the same MakeTime value.
			s.Value.firstmaketime = MakeTime;
			s.Value.makeTime = MakeTime;
			s.Value.RemainTime = MakeTime;
		}

		Dictionary<int, BaseTable.NrPvpBuilding> table2 = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.GetTable();

		// A kind missing from a table leaves that table unchanged.
		foreach (KeyValuePair<int, BaseTable.NrPvpBuilding> s in table2)
		{
			if (s.Key != kind)
				continue;

			s.Value.maketime = MakeTime;
		}
	}

	public override bool Execute(){
		return false;
	}

	public override bool IsNext(){
		return true;
	}

	public override string GetComment() {
		return string.Format("{0}의 생산시간을 {1}초로 제어한다.",Code,MakeTime);	
	}
}
