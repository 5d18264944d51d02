/*
 * Marks the quest battle as started and resets the battle room's ready-wait time. Under simulator
 * integration, the reset is not called directly but queued as a sync message for the simulator
 * frame two steps ahead.
 */
using UnityEngine;
using EventTriggerSystem;

public class Action_BattleStart : Action 
{
	public Action_BattleStart() 
	{
	}
	
	public override void Init()
	{
		if (!GlobalFunc.IsSimulatorIntegration())
		{
			NrTSingleton<CQuestTrigger>.Instance.IsBattleStart = true;
			NrTSingleton<BattleRoom>.Instance.ResetReadyWaitTime();
		}
		else
		{
			NrTSingleton<CQuestTrigger>.Instance.IsBattleStart = true;
			Simulator.SimMsgResetReadyWaitTime msg = new Simulator.SimMsgResetReadyWaitTime(SimBattleStage.simulator.curSimFrame + 2);
			SimBattleStage.simulator.EnqueSyncMessage(msg);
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
		return string.Format("전투를 시작한다.");
	}
}
