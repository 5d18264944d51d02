namespace BaseTable
{
	/// <summary>
	/// Which of the building table's three sets a call reads or loads: the siege (normal, PvE)
	/// rows, the PvP rows or the custom-map rows. The other names are the names the callers give
	/// the same three sets.
	/// </summary>
	public enum NrBuildingInfoType
	{
		SIEGE = 0,
		PVP = 1,
		USEMAP = 2,

		// The siege, normal and PvE set.
		Normal = SIEGE,
		NORMAL = SIEGE,
		NONE = SIEGE,
		DEFAULT = SIEGE,
		Default = SIEGE,
		Origin = SIEGE,
		PVE = SIEGE,
		BUILD = SIEGE,
		CAMP = SIEGE,
		Level = SIEGE,
		BAT_LVL = SIEGE,

		// The PvP set.
		PvP = PVP,
		PVP_ATTACK = PVP,
		BATTLE = PVP,
		UNIT = PVP,
		NEXT_BUILDING = PVP,
		TYPE_ALL = PVP,
		MAX = PVP,

		// The custom-map set.
		Simulator = USEMAP,
		Simulation = USEMAP,
	}
}
