/*
 * Carries a reported elapsed battle time and a condition that compares it with a configured time
 * in seconds.
 */
using System;
using Simulator;

// 전투시간 EVENT

public class EventValue_BattleTime : EventTriggerSystem.EventValue
{

	public float Time;
	
	public override void SetValue(params object[] values)
	{
		Time = (float)values[0];
	}
}


public class Event_BattleTime : EventTriggerSystem.Event
{

	public float Time;

	public override void OnActive()
	{
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign((int)packageKind))
		{
			return;
		}
		
	}
	
	public override bool Verify(EventArgs e)
	{
		EventValue_BattleTime ev = e as EventValue_BattleTime;
		if (ev == null)
		{
			return false;
		}
		
		// Passes while the reported time has not gone past the configured one: with Time 30, a
		// report of 25 or 30 passes and 31 fails.
		if( Time >= ev.Time )
		{
			return true;
		}
		
		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("게임 시작 시간이 {0}초가 괐을때", Time.ToString());
	}
}
