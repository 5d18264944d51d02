/*
 * Init copies IsLimit, true by default, into the PvP main dialog's IsQuestControl_RemoveBuilding
 * flag, and nothing else does work: OnActive is empty, Execute returns false and IsNext true.
 */
using EventTriggerSystem;
using System;

public class PvPAction_RemoveBuildingControl : EventTriggerSystem.Action
{
    public bool IsLimit = true;
    public override void OnActive()
    {
    }
    public override void Init()
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.IsQuestControl_RemoveBuilding = IsLimit;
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
        return string.Format("건물 철거 버튼을 {0} 시킨다.", IsLimit);
    }
}
