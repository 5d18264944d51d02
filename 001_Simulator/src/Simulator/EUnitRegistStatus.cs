namespace Simulator
{
	/// <summary>
	/// What a unit resists, one bit each of its table row's Regist_Status: knockback, freeze,
	/// stun, control, trap, and every bad status (damage over time) at once.
	/// </summary>
	public enum EUnitRegistStatus
	{
		KNOCKBACK = 0x01,
		FREEZE = 0x02,
		STUN = 0x04,
		CONTROL = 0x08,
		TRAP = 0x10,
		IMMUNE_BAD_STATUS = 0x20,
	}
}
