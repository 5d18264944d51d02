namespace EventTriggerSystem
{
	/// <summary>
	/// A condition of a trigger: its actions start only while every state verifies.
	/// </summary>
	public abstract class State : TriggerItem
	{
		public abstract bool Verify();
	}
}
