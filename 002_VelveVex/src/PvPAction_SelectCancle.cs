/*
 * Clears the current selection in one step. Init releases the selected building through
 * TSelectBuildingManager, resets the PvP main dialog's grid to DEFAULT, and deselects the object
 * selected through the main camera. OnActive is empty, Execute returns false and IsNext true.
 */
using EventTriggerSystem;
using System;

public class PvPAction_SelectCancle : EventTriggerSystem.Action
{
    public override void OnActive()
    {
    }

    public override void Init()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
        AttackMainPvPDlg mainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
        mainDlg.InitGridList(AttackMainPvPDlg.eGridType.DEFAULT);

        // 유닛선택도 해제한다.
        MainCameraController main_cam = GlobalFunc.GetCamera();
        main_cam.DeSelect_SelObj();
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
        return String.Format("선택된 유닛과 건물을 해제한다.");
    }
}
