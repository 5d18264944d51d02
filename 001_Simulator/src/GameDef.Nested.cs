/// <summary>
/// Enums of GameDef that the game's screens and handlers name: building status and kind, result
/// codes, PvP promotion results, guild battle league tables, facilities, item types and PvP battle
/// types. Their numbers follow the ones GameDef already gives the same things.
/// </summary>
public static partial class GameDef
{
	/// <summary>A building's status (the values of eBUILD_STATUS).</summary>
	public enum BUILD_STATUS
	{
		REINFORCE = 3,
	}

	/// <summary>Building kinds (the values of the KIND_ constants).</summary>
	public enum ENUM_BUILDING_KIND
	{
		BEACON = 19,
	}

	/// <summary>Result code of a guild reply; 0 is success.</summary>
	public enum ERESULT_CODE
	{
		eRESULT_SUCC = 0,
	}

	/// <summary>Why a PvP promotion match did not promote the player.</summary>
	public enum E_PVP_ELEVATE_RESULT
	{
		Fail = 1,
		Fail_BATTLEPOINT,
		Fail_5G_PLAYER,
		Fail_TIMEOUT,
		Fail_ETC,
	}

	/// <summary>League table a guild battle table request asks for; TODAY and after are the day's.</summary>
	public enum E_PVP_GUILDBATTLE_LEAGUETABLE_TYPE
	{
		TODAY = 3,
	}

	/// <summary>Facility building kinds (the values of the KIND_ constants).</summary>
	public enum FACILITIES_BASE_INDEX
	{
		FACILITIES_UNITTRAINING = 10,
	}

	/// <summary>Item type of the item table (the values of eITEM_TYPE).</summary>
	public enum ITEM_TYPE
	{
		RUNE = 0,
	}

	/// <summary>PvP battle type of a room (the values of E_PVP_BattleType); a siege map battle plays on a use map.</summary>
	public enum PVP_BATTLE_TYPE
	{
		PBT_SEIGE_MAP = 4,
	}
}
