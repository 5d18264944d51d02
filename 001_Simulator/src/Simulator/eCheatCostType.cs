namespace Simulator
{
	/// <summary>
	/// What a cheat of the map costs the player who uses it.
	/// </summary>
	public enum eCheatCostType
	{
		NONE = 0,
		GOLD = 1,
	}
}
