/*
 * Init asks QuestManager to remove its minimap effect objects, which PvPAction_ShowMiniMapEffect
 * adds through Add_MiniMap_EffectObj; the other steps do no work.
 */
using EventTriggerSystem;
using System;

public class PvPAction_RemoveMiniMapEffect : EventTriggerSystem.Action
{
    public override void OnActive()
    {
    }

    public override void Init()
    {
        NrTSingleton<QuestManager>.Instance.Remove_MiniMap_EffectObj();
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
        return String.Format("미니맵 이팩트를 모두 제거한다");
    }
}
