/*
 * Shows or hides the attack range of each defence tower of one building type owned by the player
 * looked up with id -1.
 */
using BaseTable;
using Simulator;

/// <summary>
/// 방어타워 공격 범위를 표시한다.
/// </summary>
public class Action_ShowDefenceTowerAttackRange : EventTriggerSystem.Action
{
    public string BuildingCode = string.Empty;
    public bool isShow = true;



    public Action_ShowDefenceTowerAttackRange()
        : base()
    {
    }

    public override void Init()
    {

        int kind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(BuildingCode, NrUnitInfoType.eNORMAL);
        // A negative kind means the code was not found, so an error is logged and nothing is
        // shown.
        if (kind < 0)
        {
            UnityEngine.Debug.LogError("Error Unit Code!!");
            return;
        }

        BattlePlayer myPlayer = SimBattleStage.battleRoom.GetPlayer(-1L);
        for (int BuildingIdx = 0; BuildingIdx < myPlayer.GetBuildingList(kind).Count; ++BuildingIdx)
        {
            BattleUnit tempBuilding = myPlayer.GetBuildingList(kind)[BuildingIdx];
            // Only buildings passing the defence-tower check get their range toggled; others of
            // the same kind are skipped.
            if (!GameDef.IsDefenseTower(tempBuilding.Kind))
                continue;
            BattleRoomViewer.viewer.GetUnit(tempBuilding.ID).obj.ShowRangeForQuest(isShow);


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
        return string.Format("방어 건물의 화각을 보여준다.");
    }

   
}
