/*
 * Sets both MaxHP and HP of every unit of one kind owned by a chosen player, writing to the battle
 * units directly rather than through a simulator message. OnActive turns UnitCode into a kind.
 * Init maps UserNumber to a player id, returns early if the kind is missing from the unit table,
 * then walks the player's unit list.
 */
using BaseTable;
using Simulator;
using System;
using System.Collections.Generic;

public class PvPAction_SetUnitHp : EventTriggerSystem.Action
{
    public string UnitCode = string.Empty;
    public int HP = 100;
    public int UserNumber = 0;    
    private int UnitKind = 0;
    private BattlePlayer player = null;
    private NrBuildingInfo info = null;
    
    public override void OnActive()
    {
        UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.NEXT_UNIT);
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
        player = SimBattleStage.battleRoom.GetPlayer(target_id);

        NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(UnitKind, NrUnitInfoType.NEXT_UNIT);
        // A kind missing from the unit table ends Init without changing any unit.
        if (null == unitinfo)
            return;

        List<BattleUnit> unitlist = player.GetUnitList();
        foreach (BattleUnit unit in unitlist)
        {
            if (unit.Kind != UnitKind)
                continue;

            // MaxHP is set along with HP, so HP 100 leaves each matching unit at 100/100 even if
            // its maximum was higher before.
            unit.MaxHP = HP;
            unit.HP = HP;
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
        return string.Format("{0}유저의 {1}유닛 HP를 {2}로 설정한다", UserNumber, UnitCode, HP);
    }
}
