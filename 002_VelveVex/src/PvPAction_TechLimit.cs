/*
 * Adds or removes one tech kind in the PvP main dialog's QuestLimitKindList, then redraws the
 * make-unit UI for the currently selected building. The add checks Contains first, so repeating a
 * limit doesn't add a second entry. With isLimit false the kind is removed from the list instead.
 */
using EventTriggerSystem;
using System;
using System.Collections.Generic;

public class PvPAction_TechLimit : EventTriggerSystem.Action
{
    public enum eGridType
    {
        SCHOOL = 0,
        TOWER_01,
        WORKSHOP,
    }

    public int TechKind = 7021;
    public eGridType Gridtype = eGridType.TOWER_01;
    public bool isLimit = false;	

    public override void OnActive()
    {
    }

    public override void Init()
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
        // The building selected when Init runs decides which make-unit UI Update_MakeUnitUI
        // refreshes after the list change.
        TBuildingObj obj = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;

        if(isLimit)
        {
            if (dlg.QuestLimitKindList.Contains(TechKind) == false)
                dlg.QuestLimitKindList.Add(TechKind);
        }
        else
        {
            dlg.QuestLimitKindList.Remove(TechKind);            
        }
        dlg.Update_MakeUnitUI(obj);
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
        return string.Format("{0}테크를 제어한다", TechKind);
    }
}
