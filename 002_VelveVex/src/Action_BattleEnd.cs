/*
 * Reports the battle result to the simulated battle room on Init, as a win or a loss depending on
 * isWin. Execute then returns false, so the action finishes at once.
 */
using UnityEngine;
using EventTriggerSystem;

public class Action_BattleEnd : Action 
{
	public bool		isWin		= true;

	public Action_BattleEnd() 
	{
	}
	
	public override void OnActive()
	{
	}

	
	public override void Init()
	{
		SendResultPacket();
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
		if(isWin)
		{
			return string.Format("전투를 승리로 끝낸다");
		}
		else
		{
			return string.Format("전투를 패배로 끝낸다");
		}
	}
	
	public void SendResultPacket()
	{
		SimBattleStage.battleRoom.QuestBattleComplete(isWin);
	}
}
