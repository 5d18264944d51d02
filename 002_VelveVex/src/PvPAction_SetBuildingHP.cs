/*
 * Sets a building's HP for one player through the simulator rather than directly. OnActive turns
 * BuildCode into a building kind. Init maps UserNumber to a player id and queues a
 * SimMsgSetBuildingHP carrying that id, the kind and HP, scheduled two simulation frames ahead.
 */
using BaseTable;
using Simulator;
using System;

public class PvPAction_SetBuildingHP : EventTriggerSystem.Action
{
    public string BuildCode = string.Empty;
    public int HP = 100;
    public int UserNumber = 0;
    private int BuildKind = 0;
    private NrBuildingInfo info = null;

    public override void OnActive()
    {
        BuildKind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildCode, NrBuildingInfoType.NEXT_BUILDING);
    }

    public override void Init()
    {        
        // UserNumber 1 maps to the local user's UID and 2 to 4 map to -2 to -4; any other value,
        // including the default 0, leaves id 1.
        int target_id = 1;
        switch (UserNumber)
        {
            case 1: target_id = (int)NrTSingleton<CUser>.Instance.UID; break;
            case 2: target_id = -2; break;
            case 3: target_id = -3; break;
            case 4: target_id = -4; break;
        }
        // The message targets curSimFrame + 2; for example, at frame 100 the change is scheduled
        // for frame 102.
        SimMsgSetBuildingHP msg = new SimMsgSetBuildingHP(SimBattleStage.simulator.curSimFrame + 2,target_id, BuildKind, HP);
        SimBattleStage.simulator.EnqueSyncMessage(msg);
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
        return string.Format("{0}유저의 {1}건물 HP를 {2}로 설정한다", UserNumber, BuildCode,HP);
    }
}
