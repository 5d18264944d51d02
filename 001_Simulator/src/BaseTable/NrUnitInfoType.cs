namespace BaseTable
{
	/// <summary>
	/// Which of the unit table's three sets a call reads or loads: the siege (normal, PvE) rows, the
	/// RTS (PvP) rows or the custom-map rows. The other names are the names the callers give the
	/// same three sets; TableUnitInfo and TableHelpInfo index by the value, which stays 0 to 2.
	/// </summary>
	public enum NrUnitInfoType
	{
		SIEGE = 0,
		RTS = 1,
		USEMAP = 2,

		// The siege, normal and PvE set.
		Normal = SIEGE,
		NORMAL = SIEGE,
		SORE = SIEGE,
		Origin = SIEGE,
		Default = SIEGE,
		DEFAULT = SIEGE,
		NONE = SIEGE,
		NrUnitInfoType_NONE = SIEGE,
		BASE = SIEGE,
		BASIC = SIEGE,
		Basic = SIEGE,
		BASIC_INFO = SIEGE,
		BUILD = SIEGE,
		CAMP = SIEGE,
		FORT = SIEGE,
		INFO = SIEGE,
		HEROINFO = SIEGE,
		M_LEVEL = SIEGE,
		NEVICE = SIEGE,
		PVE = SIEGE,
		eNORMAL = SIEGE,
		eFIXED = SIEGE,
		eNUIT_SIEGE = SIEGE,
		NUIT_NORMAL = SIEGE,
		IMPERIAL_COMBAT = SIEGE,
		OUTGAME = SIEGE,
		MINE = SIEGE,
		ID = SIEGE,
		UnitType = SIEGE,
		TYPE = SIEGE,
		GENERAL = SIEGE,
		GENERAL_ATK_MAGIC = SIEGE,
		STARTUNIT = SIEGE,
		NRUIT_BUILD = SIEGE,
		NRUIT_CODE = SIEGE,
		ATK_UNIT = SIEGE,
		BAT_LVL = SIEGE,
		Game = SIEGE,
		ALL = SIEGE,
		Max = SIEGE,

		// The RTS and PvP set.
		PvP = RTS,
		PVP = RTS,
		ePvP = RTS,
		PVP_UNIT = RTS,
		NUIT_PVP = RTS,
		eNUIT_CASTLE = RTS,
		TILTEDBATTLE = RTS,
		NORMAL_1 = RTS,
		NORMAL_2 = RTS,
		NPC_ATTACK = RTS,
		BATTLE = RTS,
		BATTLECODE = RTS,
		UNIT = RTS,
		STRATEGY = RTS,
		DEF_UNIT = RTS,
		EM_PICT = RTS,
		LIVE = RTS,
		NEXT_UNIT = RTS,
		MAX = RTS,
		TYPE_ALL = RTS,
		Character = RTS,
		General = RTS,
		JustKind = RTS,
		Item = RTS,
		Mechanic = RTS,

		// The custom-map set.
		Simulator = USEMAP,
	}
}
