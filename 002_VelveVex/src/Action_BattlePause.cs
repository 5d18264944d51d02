/*
 * Pauses battle play by setting Unity's time scale to zero on Init. Execute returns false, so the
 * action completes immediately.
 */
using UnityEngine;
using EventTriggerSystem;

public class Action_BattlePause : Action 
{
	
	public Action_BattlePause() 
	{
	}
	
	public override void Init()
	{
		Time.timeScale = 0;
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
		return string.Format("전투 플레이를 일시 정지 한다.");
	}
}
