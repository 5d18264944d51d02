
namespace Simulator
{
	/// <summary>
	/// default(STATE_BULLET) is REMOVE, so an unset field reads as REMOVE.
	/// </summary>
	public enum STATE_BULLET
	{
		REMOVE,
		REUSE,
		/// <summary>The bullet is still on its way: it is queued again for the next frame.</summary>
		PLAY = REUSE
	}
}
