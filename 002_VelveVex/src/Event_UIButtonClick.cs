/*
 * Trigger pair for UI button clicks: EventValue_UIButtonClick carries the panel and button names
 * of a click, and Event_UIButtonClick fires when both names equal its configured Panel and Button.
 * It keeps no counter, so every matching click verifies true.
 */
using System;
using UnityEngine;

/// <summary>
/// UI Button Click
/// </summary>

public class EventValue_UIButtonClick : EventTriggerSystem.EventValue
{
	public string Panel = string.Empty;
	public string Button = string.Empty;

	public EventValue_UIButtonClick()
	{
	}

	/// <summary>
	/// Expects at least two string arguments, panel first; fewer throws IndexOutOfRangeException
	/// and a non-string throws InvalidCastException.
	/// </summary>
	override public void SetValue(params object[] values)
	{
		Panel = (string)values[0];
		Button = (string)values[1];
	}
}

public class Event_UIButtonClick : EventTriggerSystem.Event
{
	public string Panel = string.Empty;
	public string Button = string.Empty;

	public Event_UIButtonClick()
	{
	}

	override public void OnActive()
	{
		Byte byPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;

		if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byPackageKind) == true)
		{
			return;
		}
	}

	override public bool Verify(System.EventArgs e)
	{
		EventValue_UIButtonClick param = e as EventValue_UIButtonClick;
		if (param == null) return false;

		if (Panel == param.Panel && Button == param.Button) return true;

		return false;
	}

	override public string GetComment()
	{
		return string.Format("{0} 창에 {1} 버튼을 클릭 햇을때",Panel, Button);
	}
}
