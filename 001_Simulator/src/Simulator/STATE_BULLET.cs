
namespace Simulator
{
	/// <summary>
	/// default(STATE_BULLET) is REMOVE, so an unset field reads as REMOVE.
	/// </summary>
	public enum STATE_BULLET
	{
		REMOVE,
		REUSE
	}
}
