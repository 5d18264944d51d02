namespace Simulator
{
	/// <summary>
	/// Unit kinds the unit lists treat by name: the capture flag and the occupy tower, which
	/// are a player's units and resource units at once.
	/// </summary>
	public enum EUnitKind
	{
		RESOURCE_FLAG = 1100,
		OCCUPY_TOWER = 1101,
	}
}
