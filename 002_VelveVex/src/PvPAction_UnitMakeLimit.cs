/*
 * Adds or removes a unit kind and a tech kind in the production limit list of the PvP main dialog,
 * then refreshes the unit production UI for the selected building. OnActive resolves the unit code
 * through the PVP table and must run before Init, or kind 0 is used.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using Simulator;

public class PvPAction_UnitMakeLimit : EventTriggerSystem.Action
{
	public bool isUnitLimit;
	
	public bool isTechLimit;
	
	public string UnitCode = string.Empty;
	
	private int UnitKind;

	public int TechKind = 7003;

	public override void OnActive()
	{
		UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.PVP);
	}

	public override void Init()
	{
		AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		var buildingObj = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		if ( isUnitLimit )
		{
			// 유닛 종류도 제어한다.
			if ( !dlg.QuestLimitKindList.Contains(UnitKind) )
			{
				// Adding only when absent keeps duplicates out of the list across repeated runs.
				dlg.QuestLimitKindList.Add(UnitKind);
			}
		}
		else
		{
			// Removing a kind that is not in the list leaves the list unchanged.
			dlg.QuestLimitKindList.Remove(UnitKind);
		}
		
		// 테크 종류도 제어한다
		if ( isTechLimit )
		{
			if ( !dlg.QuestLimitKindList.Contains(TechKind) )
			{
				dlg.QuestLimitKindList.Add(TechKind);
			}
		}
		else
		{
			dlg.QuestLimitKindList.Remove(TechKind);
		}
		dlg.Update_MakeUnitUI(buildingObj);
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
		return string.Format("{0}유닛 생산을 제어한다", UnitCode);
	}

}
