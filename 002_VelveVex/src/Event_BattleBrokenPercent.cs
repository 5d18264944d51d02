/*
 * Pairs a payload carrying a reported destruction percentage with a trigger condition that checks
 * it. Verify accepts only this payload type and passes once the report reaches the configured
 * threshold.
 */
using System;
using Simulator;

// 격파율EVENT

public class EventValue_BattleBrokenPercent : EventTriggerSystem.EventValue
{
	public int Percent;
	
	public override void SetValue(params object[] values)
	{
		Percent = (int)values[0];
	}
}


public class Event_BattleBrokenPercent : EventTriggerSystem.Event
{
	public float Percent;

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
		EventValue_BattleBrokenPercent ev = e as EventValue_BattleBrokenPercent;
		if (ev == null)
		{
			return false;
		}

		// The int from the payload is compared with a float threshold, so with Percent 50 a report
		// of 50 passes and 49 fails.
		if ( Percent <= ev.Percent)
		{
			return true;
		}
		
		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("전투 중 파괴율을 {0} 이상 됐을때", Percent.ToString());
	}
}
