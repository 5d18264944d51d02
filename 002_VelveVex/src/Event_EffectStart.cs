/*
 * Matches a reported effect path against a configured effect name. Verify adds the effects folder
 * in front of the configured name before comparing, so the configured name is relative and the
 * reported one is the full path.
 */
using System;

// 이펙트 시작!!

public class EventValue_EffectStart : EventTriggerSystem.EventValue
{

	public string EffectName = string.Empty;
	
	public override void SetValue(params object[] values)
	{
		EffectName = (string)values[0];
	}
}


public class Event_EffectStart : EventTriggerSystem.Event
{

	public string EffectName = string.Empty;
	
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
		EventValue_EffectStart ev = e as EventValue_EffectStart;
		if (ev == null)
		{
			return false;
		}

		// The comparison is ordinal and case-sensitive: EffectName "Boom" matches only
		// "Prefabs/Effects/Boom".
		if ( "Prefabs/Effects/" + EffectName == ev.EffectName )
		{
			return true;
		}
		
		return false;
	}
	
	public override string GetComment()
	{
		return string.Format("{0} 이펙트가 발생되면 이벤트 발생", EffectName);
	}
}
