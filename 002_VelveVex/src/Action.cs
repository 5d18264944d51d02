namespace EventTriggerSystem
{
	/// <summary>
	/// A step a trigger runs. Init starts it; Execute runs each frame until it returns false;
	/// once IsNext returns true the trigger starts the following action, while this one may
	/// still be executing.
	/// </summary>
	public abstract class Action : TriggerItem
	{
		public abstract void Init();

		public abstract bool Execute();

		public abstract bool IsNext();
	}
}
