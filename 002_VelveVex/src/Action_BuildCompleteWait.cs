/*
 * Waits until the named building finishes construction. Init creates and registers an
 * Event_BuildComplete for that building, and its callback sets _OnEvent. Execute keeps returning
 * true until the flag is set, then cleans up the event and returns false. OnActive clears the flag
 * first.
 */
using UnityEngine;
using EventTriggerSystem;

public class Action_BuildCompleteWait : Action 
{
	private Event_BuildComplete _Event;
	private bool _OnEvent;
	public string Building = string.Empty;

	
	public override void OnActive()
	{
		_OnEvent = false;
	}

	
	public override void Init()
	{
		_Event = EventTriggerSystem.EventTriggerEditUtil.CreateItem(typeof(Event_BuildComplete)) as Event_BuildComplete;
		_Event.Building = Building;
		_Event.OnActive();
		_Event.RegisterEvent();
		_Event.RegEventFunc(OnEvent);
	}

	
	public override bool Execute()
	{
		if (IsNext())
		{
			if (_Event != null)
			{
				_Event.CleanEvent();
			}
			_Event = null;
			
			return false;
		}
		return true;
	}
	
	public override bool IsNext()
	{
		return _OnEvent;
	}
	
	public override string GetComment()
	{
		return string.Format("{0} 건물이 건설 완료 될때 까지 기다린다.", Building);
	}
	
	private void OnEvent()
	{
		_OnEvent = true;
	}
}
