using System;

namespace EventTriggerSystem
{
	/// <summary>
	/// The values that come with an event (EventTriggerManager.OnEvent), handed to each waiting
	/// Event's Verify. Event_X is matched by EventValue_X.
	/// </summary>
	public abstract class EventValue : EventArgs
	{
		public abstract void SetValue( params object[] values );
	}
}
