/*
 * Overrides how a general's follower units are split between unit kinds, then shows the result in
 * the PvP main dialog. OnActive turns the general code and the five unit codes into kinds and
 * fetches the dialog. Init writes Percent_1 to Percent_5 into BattleRoomViewer's rate table for
 * that general, looks up the local player's general, and passes the table to SetDistribution. If
 * the player has no such general, Init logs an error and returns after the rate table has already
 * been changed.
 */
using BaseTable;
using Simulator;
using System;
using System.Collections.Generic;
public class PvPAction_SetDistributionRate : EventTriggerSystem.Action
{
    public string GeneralCode = string.Empty;
    public string UnitCode_1 = string.Empty;    
    public string UnitCode_2 = string.Empty;
    public string UnitCode_3 = string.Empty;
    public string UnitCode_4 = string.Empty;
    public string UnitCode_5 = string.Empty;
    public int Percent_1 = 0;
    public int Percent_2 = 0;
    public int Percent_3 = 0;
    public int Percent_4 = 0;
    public int Percent_5 = 0;

    private int GeneralKind = 0;
    private AttackMainPvPDlg dlg;
    /// <summary>
    /// Slot n-1 holds the kind for UnitCode_n and is paired with Percent_n in Init.
    /// </summary>
    private int[] Unitkind = new int[5];

    public override void OnActive()
    {
        GeneralKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(GeneralCode, NrUnitInfoType.NEXT_UNIT);

        Unitkind[0] = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode_1, NrUnitInfoType.NEXT_UNIT);
        Unitkind[1] = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode_2, NrUnitInfoType.NEXT_UNIT);
        Unitkind[2] = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode_3, NrUnitInfoType.NEXT_UNIT);
        Unitkind[3] = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode_4, NrUnitInfoType.NEXT_UNIT);
        Unitkind[4] = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode_5, NrUnitInfoType.NEXT_UNIT);

        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
    }

    public override void Init()
    {
        // 배분율을 설정한다.
        Dictionary<int, double> rateList = BattleRoomViewer.viewer.AllGeneral_FollowUnitRate[GeneralKind];
        // Only kinds already in the general's table are changed, so an unknown code leaves the
        // table as is. Percents are stored as doubles, so 40 becomes 40.0. If two slots resolve to
        // the same kind, the later Percent wins.
        if (rateList.ContainsKey(Unitkind[0])) rateList[Unitkind[0]] = Percent_1;
        if (rateList.ContainsKey(Unitkind[1])) rateList[Unitkind[1]] = Percent_2;
        if (rateList.ContainsKey(Unitkind[2])) rateList[Unitkind[2]] = Percent_3;
        if (rateList.ContainsKey(Unitkind[3])) rateList[Unitkind[3]] = Percent_4;
        if (rateList.ContainsKey(Unitkind[4])) rateList[Unitkind[4]] = Percent_5;

        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        // The general is looked up on the local player only, whatever the rate table holds.
        Simulator.BattleUnit _general = player.GetGeneral(GeneralKind);

        // 해당하는 종류의 장수 유닛이 세팅되어 있지 않다면,
        if(null == _general)
        {
            UnityEngine.Debug.LogError("장수를 생산한 다음 이 액션을 발동시키세요!!");
            return;
        }

        // Passes the looked-up GeneralKind together with the kind of the general actually found on
        // the player.
        dlg.SetDistribution(GeneralKind, _general.Kind, rateList);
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
        return string.Format("{0}장군의 병사 배분을 조절한다", GeneralCode);
    }
}
