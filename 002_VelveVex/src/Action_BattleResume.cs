/*
 * Resumes battle play by restoring Unity's time scale to one on Init. Execute returns false, so
 * the action completes immediately.
 */
using UnityEngine;
using EventTriggerSystem;

public class Action_BattleResume : Action 
{
	public Action_BattleResume() 
	{
	}
	
	public override void Init()
	{
		Time.timeScale = 1;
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
		return string.Format("전투 플레이를 다시 한다.");
	}
}
