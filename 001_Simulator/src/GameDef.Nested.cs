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

	/// <summary>Result code of a building command reply; 0 is success.</summary>
	public enum RESULT
	{
		SUCCESS = 0,
	}

	/// <summary>Result code of a PvP reply; 0 is success.</summary>
	public enum eRESULT
	{
		SUCC = 0,
	}

	/// <summary>Result of collecting a natural resource on the client; 0 is success.</summary>
	public enum eRESULTDEF
	{
		RESULT_SUCCESS = 0,
		RESULT_LIMIT_RESOURCE_STORAGE = 1,
	}

	/// <summary>Type of a cash use request (the values of eCASHCOMMAND_TYPE, which the other cash requests write as numbers).</summary>
	public enum eCASH_USE_TYPE
	{
		BUY_RESOURCE_RICE = eCASHCOMMAND_TYPE.IMMEDIATE_RICE,
		BUY_RESOURCE_TREE = eCASHCOMMAND_TYPE.IMMEDIATE_TREE,
		BUY_RESOURCE_HORSE = eCASHCOMMAND_TYPE.IMMEDIATE_HORSE,
	}

	/// <summary>Building kinds (the values of the KIND_ constants).</summary>
	/// <summary>The scene layer an object is put on; PERCEIVER, where the lobby's generals stand, is the first user layer.</summary>
	public enum eLayer
	{
		PERCEIVER = 8,
	}

	public enum eBUILDINGKIND
	{
		FARM = KIND_FARM,
		BARRACK = KIND_BARRACK,
		TEMPLE = KIND_TEMPLE,
		FORGE = KIND_FORGE,
		GATE = KIND_CASTLEGATE,
		HORSEHOUSE = KIND_HORSEHOUSE,
		PALACE = KIND_PALACE,
		// Kinds no KIND_ constant names; numbers no KIND_ constant takes.
		CENTER = 60,
		HOUSING = 61,
		RESEARCH = 62,
		GRANARY = 63,
		RICE_FIELD = 64,
		RICE = 65,
		GENRAL_RIPPLE = 66,
		GENRAL_ADARD_2 = 67,
		GATHERING = 68,
		CENTER_VAULT = 69,
		GATE_RIGHT = 70,
	}

	/// <summary>Type column of the unit table (the values of eUnitType; TRAP takes a number eUnitType does not use).</summary>
	public enum eUNIT_TYPE
	{
		SOLDIER = eUnitType.Soldier,
		SIEGE = eUnitType.Mechanic,
		TRAP = 31,
	}

	/// <summary>Reserved units a quest result carries (the length of its UnitInfo array).</summary>
	public enum RESERVENATION
	{
		MAX_RESERVENATION_UNIT_NUM = 10,
	}

	/// <summary>Slot counts of packet arrays.</summary>
	public enum DefineInt
	{
		/// <summary>Items a destroyed nest gives up (the length of steal_item_kind).</summary>
		NEST_POTION_SLOT_COUNT = 3,
	}

	/// <summary>Used unit kinds a battle result carries (the length of UsedUnitKind).</summary>
	public const int MAX_DETECTION_COUNT = 30;
	/// <summary>Players of a PvP room (the length of UserInfos).</summary>
	public const int MAX_PLAYER_NUM = 5;
	/// <summary>Monsters of a hunting group (the length of MONSTER_KIND).</summary>
	public const int eHUNT_MONSTER_COUNT_MAX = 3;
	/// <summary>Items a message keeper hands out at once (the length of itemkind).</summary>
	public const int eITEM_COUNT_MAX = 10;
	/// <summary>Frames between a local command and the frame it runs on, the same for the server request and the local sync message.</summary>
	public const int SIMULATOR_SYNC_DELAY = 2;
}
