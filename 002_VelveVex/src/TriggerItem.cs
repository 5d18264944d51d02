namespace EventTriggerSystem
{
	/// <summary>
	/// An item of an EventTrigger: an Event it waits for, a State it checks or an Action it runs.
	/// OnActive runs when the trigger is switched on, OnDeActive when it is switched off.
	/// </summary>
	public abstract class TriggerItem : UnityEngine.ScriptableObject
	{
		public EventTrigger Parent;

		public virtual void OnActive()
		{
		}

		public virtual void OnDeActive()
		{
		}

		public abstract string GetComment();
	}
}
