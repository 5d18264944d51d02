/*
 * Provides an empty payload and a condition whose Verify passes for any argument, including null
 * or a payload of another type, so it passes on every check.
 */
using System;

// 항상 발생하는 EVENT

public class EventValue_Loop : EventTriggerSystem.EventValue
{
	public override void SetValue(params object[] values)
	{

	}
}


public class Event_Loop : EventTriggerSystem.Event
{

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
		return true;
	}
	
	public override string GetComment()
	{
		return string.Format("이벤트가 발생 했을때");
	}
}
