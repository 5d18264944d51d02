/*
 * Holds one magic row and turns its text cells into typed values in SetData. Plain columns are
 * read by position. Enum cells go through ParseEnum, which falls back to that column's NONE. List
 * cells go through SplitList before they are parsed. GetParamType exposes the same enum parse for
 * parameter names. SetData can throw: FormatException when the parameter type and value lists
 * differ in length, and int.Parse on a non-numeric kind in the include or exclude lists.
 */
namespace BaseTable
{
	using System;
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// One magic (skill) at one level: how it is aimed, whom it picks, its timings, its effects and
	/// its parameters.
	///
	/// Row layout: MAGICKIND, MAGIC_LV, MAGIC_NAME, NAME_LANG_TYPE, NAME_LANG_IDX,
	/// EXPLAIN_LANG_TYPE, EXPLAIN_LANG_IDX, MAGIC_IMAGE, MAGIC_TYPE, MAGIC_ACTION, USETYPE,
	/// USETYPE_PARAM, TARGET_TEAM, SELECT_TARGETTYPE, SELECT_TARGETOPTION, SELECT_INCLUDE_TARGET,
	/// SELECT_EXCLUDE_TARGET, MAGIC_RANGE, TARGET_AREA, CHECK_AREA, FIRST_TARGET,
	/// TARGETTPYE_NONTARGET, SUCCESSRATE, PRE_REUSETIME, REUSETIME, CASTING_TIME, CASTING_GAUGE,
	/// CASTING_MOTION, CASTING_EFFECT, CASTING_TARGET_EFFECT, CASTING_MAGIC_LINE, CASTING_SOUND,
	/// SKILL_MOTION, SKILL_TIME, MAGIC_TIME, KEEPTIME, MAGIC_EFFECT, MAGIC_SOUND, BULLETTYPE,
	/// BULLETSPEED, MARKING_VALUE, CHANGE_MAGIC, CHANGE_MAGIC_BACK, CANCEL_BREAK, UNCANCEL,
	/// NON_SKILL_FLOOR, SKILL_INFO, PARAMTYPES, PARAMVALUES.
	/// The enum columns hold member names; SELECT_TARGETTYPE, the two kind lists and the two
	/// parameter columns are lists split by ';' (PARAMTYPES and PARAMVALUES pair up by position).
	/// </summary>
	public class NrMagicInfo : ISetRow
	{
		public enum eMagicType
		{
			NONE,
			ACTIVE,
			PASSIVE,
			NONAUTO,
		}

		/// <summary>
		/// The mixed-case names share values with the upper-case ones. Because ParseEnum matches
		/// case-sensitively, they let a cell use either spelling: "Circle" and "CIRCLE" both give
		/// CIRCLE, and "Stand" gives SELF.
		/// </summary>
		public enum eUseType
		{
			NONE,
			TARGET,
			CIRCLE,
			STAND_CIRCLE,
			STRAIGHT,
			SECTOR,
			SELF,

			Target = TARGET,
			Circle = CIRCLE,
			StandCircle = STAND_CIRCLE,
			Straight = STRAIGHT,
			Sector = SECTOR,
			Stand = SELF,
		}

		/// <summary>
		/// MyTeam, OtherTeam and OneSelf are further cell spellings that parse to ALLY, ENEMY and
		/// SELF.
		/// </summary>
		public enum eTargetType
		{
			NONE,
			ALL,
			ALLY,
			ENEMY,
			OWNER,
			SELF,
			ALLYEXCEPTENEMY,

			MyTeam = ALLY,
			OtherTeam = ENEMY,
			OneSelf = SELF,
		}

		/// <summary>
		/// Each item of the ';' list in the SELECT_TARGETTYPE column must match one of these names
		/// exactly, with the same case, including the mixed-case members.
		/// </summary>
		public enum eSelectTargetType
		{
			NONE,
			ALL,
			ALLY,
			ENEMY,
			SELF,
			EXCEPTSELF,
			GENERAL,
			SOLDIER,
			BUILDING,
			DEFENSE,
			MECHANIC,
			TREASURE,
			Monster,
			Infantry,
			Cavalry,
			Artillery,
			MagicCaster,
			Same,
			Others,
			Others_Solder,
			INCLUDE_SPECIAL,
			EXCLUDE_SPECIAL,
			EXCLUDE_OWNER,
			EXCLUDE_SAME_KIND,
			EXCLUDE_UNITSPACE,
		}

		public enum eSelectTargetOption
		{
			NONE,
			NEAR,
			FAR,
			HP_LOW,
			HP_LOW90,
			HP_LESS,
			MONK_ONLY,
		}

		public enum eBulletType
		{
			NONE,
			BULLET,
			HOMING,
			INSTANT,
			ZONE,
		}

		/// <summary>
		/// Values follow member order, so inserting a member changes the number of every member
		/// after it. A name not listed here parses to NONE instead of failing.
		/// </summary>
		public enum eParamType
		{
			NONE,
			AMOUNT,
			AMOUNT_TARGET,
			ATTACKPOWER,
			ATTACKPOWER_PER,
			ATTACKPOWER_UP,
			ATTACKSPEED,
			ATTACKSPEED_PER,
			ATTACKWEIGHT,
			BLINK,
			BUFF_ATTACKPOWER,
			BUFF_ATTACKPOWER_PER,
			BUFF_ATTACKSPEED,
			BUFF_ATTACKSPEED_PER,
			BUFF_BLINK,
			BUFF_DEATH,
			BUFF_KEY_ONCE,
			BUFF_KEY_REPEAT,
			BUFF_MAXHP,
			BUFF_MAXHP_PER,
			BUFF_MOVESPEED,
			BUFF_MOVESPEED_PER,
			BUFF_REPEAT_OFF,
			BUFF_REPEAT_ON,
			BUFF_SCALE,
			BUFF_TIME,
			BUFF_WEIGHT,
			CHANGE_HP_PER,
			CHANGE_HP_VALUE,
			COOLTIME,
			DAMAGE_ATTACKPOWER,
			DAMAGE_ATTACKPOWER_PER,
			DARKSCREEN,
			DEATH,
			DECEIVE,
			DECEIVE_GENERAL,
			DEFENSEPOWER,
			DEFENSEPOWER_PER,
			DETECT_TRAP,
			DOTDMG,
			EFFECT,
			EFFECT_BREAK,
			EFFECT_BREAK_OWNER,
			EFFECT_BREAK_TARGET,
			EFFECT_LOOKAT,
			EFFECT_OWNER,
			EFFECT_RANDOM,
			EFFECT_TARGET,
			FLAGMAN_ONLY,
			FREEZING,
			FREEZING_POWER,
			GENERAL_ATK_VALUE,
			GENERAL_ATK_VALUE_PER,
			HP,
			HP_PER,
			HP_UP,
			IMMORTAL,
			IMMUNE_BADSTATUS,
			JUMP,
			KNOCKBACK,
			LIFESTEAL,
			MAGIC_CANCEL,
			MAKE_AURA,
			MAKE_AURA2,
			MAKE_ZONE,
			MAXHP,
			MAXHP_PER,
			MOVESPEED,
			MOVESPEED_PER,
			MOVE_OWNER_STRAIGHT,
			MOVE_OWNER_STRAIGHT_IGNORE,
			MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP,
			MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP2,
			NONATTACK,
			NONSKILL,
			NONTARGET,
			NON_MULTI_ACTION,
			PULL,
			PULL_OWNER,
			RECOVERY,
			RECOVERY_KEY,
			REFLECT,
			SCALE,
			SCOUT,
			SHAKE_MONITOR,
			SHIELD,
			SOUND,
			STUN,
			SUB_ACTION,
			SUB_MAGIC,
			SUMMON,
			UNMARKING,
			VIGNETTING,
			WARP,
		}

		public int						MAGICKIND				= 0;
		public int						MAGIC_LV				= 0;
		public string					MAGIC_NAME				= string.Empty;
		public string					NAME_LANG_TYPE			= string.Empty;
		public string					NAME_LANG_IDX			= string.Empty;
		public string					EXPLAIN_LANG_TYPE		= string.Empty;
		public string					EXPLAIN_LANG_IDX		= string.Empty;
		public string					MAGIC_IMAGE				= string.Empty;
		public eMagicType				MAGIC_TYPE				= eMagicType.NONE;
		public string					MAGIC_ACTION			= string.Empty;
		public eUseType					USETYPE					= eUseType.NONE;
		public string					USETYPE_PARAM			= string.Empty;
		public eTargetType				TARGET_TEAM				= eTargetType.NONE;
		/// <summary>
		/// SetData replaces this array with a new one, but it appends to the two lists below
		/// without clearing them. Only a freshly built object therefore holds exactly one row's
		/// kinds.
		/// </summary>
		public eSelectTargetType[]		SELECT_TARGETTYPE		= new eSelectTargetType[0];
		public eSelectTargetOption		SELECT_TARGETOPTION		= eSelectTargetOption.NONE;
		public List<int>				SELECT_INCLUDE_TARGET	= new List<int>();
		public List<int>				SELECT_EXCLUDE_TARGET	= new List<int>();
		public float					MAGIC_RANGE				= 0f;
		public float					TARGET_AREA				= 0f;
		public int						CHECK_AREA				= 0;
		public bool						FIRST_TARGET			= false;
		public bool						TARGETTPYE_NONTARGET	= false;
		public int						SUCCESSRATE				= 0;
		public float					PRE_REUSETIME			= 0f;
		public float					REUSETIME				= 0f;
		public float					CASTING_TIME			= 0f;
		public int						CASTING_GAUGE			= 0;
		public int						CASTING_MOTION			= 0;
		public string					CASTING_EFFECT			= string.Empty;
		public string					CASTING_TARGET_EFFECT	= string.Empty;
		public string					CASTING_MAGIC_LINE		= string.Empty;
		public string					CASTING_SOUND			= string.Empty;
		public int						SKILL_MOTION			= 0;
		public float					SKILL_TIME				= 0f;
		public float					MAGIC_TIME				= 0f;
		public float					KEEPTIME				= 0f;
		public string					MAGIC_EFFECT			= string.Empty;
		public string					MAGIC_SOUND				= string.Empty;
		public eBulletType				BULLETTYPE				= eBulletType.NONE;
		public float					BULLETSPEED				= 0f;
		/// <summary>
		/// These three default to -1 rather than 0, and SetData writes -1 back when their column
		/// read fails.
		/// </summary>
		public int						MARKING_VALUE			= -1;
		public int						CHANGE_MAGIC			= -1;
		public float					CHANGE_MAGIC_BACK		= -1f;
		public bool						CANCEL_BREAK			= false;
		public bool						UNCANCEL				= false;
		public bool						NON_SKILL_FLOOR			= false;
		public int						SKILL_INFO				= 0;
		public eParamType[]				PARAMTYPES				= new eParamType[0];
		public string[]					PARAMVALUES				= new string[0];

		public NrMagicInfo()
		{
		}

		/// <summary>
		/// Reads 49 columns, 0 to 48, through a running index. Each enum column is first read into
		/// the shared cell string and then parsed, so a blank or unknown name gives NONE instead of
		/// an error.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			string cell;

			row.GetColumn(idx++, out MAGICKIND);
			row.GetColumn(idx++, out MAGIC_LV);
			row.GetColumn(idx++, out MAGIC_NAME);
			row.GetColumn(idx++, out NAME_LANG_TYPE);
			row.GetColumn(idx++, out NAME_LANG_IDX);
			row.GetColumn(idx++, out EXPLAIN_LANG_TYPE);
			row.GetColumn(idx++, out EXPLAIN_LANG_IDX);
			row.GetColumn(idx++, out MAGIC_IMAGE);
			row.GetColumn(idx++, out cell);
			MAGIC_TYPE = ParseEnum(cell, eMagicType.NONE);
			row.GetColumn(idx++, out MAGIC_ACTION);
			row.GetColumn(idx++, out cell);
			USETYPE = ParseEnum(cell, eUseType.NONE);
			row.GetColumn(idx++, out USETYPE_PARAM);
			row.GetColumn(idx++, out cell);
			TARGET_TEAM = ParseEnum(cell, eTargetType.NONE);
			row.GetColumn(idx++, out cell);
			// An unknown name keeps its position as NONE rather than being dropped, so the array
			// length equals the number of non-empty items. For example, "ALLY; XYZ" gives [ALLY,
			// NONE].
			string[] targetTypes = SplitList(cell);
			SELECT_TARGETTYPE = new eSelectTargetType[targetTypes.Length];
			for (int i = 0; i < targetTypes.Length; i++)
				SELECT_TARGETTYPE[i] = ParseEnum(targetTypes[i], eSelectTargetType.NONE);
			row.GetColumn(idx++, out cell);
			SELECT_TARGETOPTION = ParseEnum(cell, eSelectTargetOption.NONE);
			row.GetColumn(idx++, out cell);
			// An empty cell yields no items and adds nothing. Any item that is not a whole number
			// makes int.Parse throw, which aborts the rest of SetData.
			foreach (string kind in SplitList(cell))
				SELECT_INCLUDE_TARGET.Add(int.Parse(kind));
			row.GetColumn(idx++, out cell);
			foreach (string kind in SplitList(cell))
				SELECT_EXCLUDE_TARGET.Add(int.Parse(kind));
			row.GetColumn(idx++, out MAGIC_RANGE);
			row.GetColumn(idx++, out TARGET_AREA);
			row.GetColumn(idx++, out CHECK_AREA);
			row.GetColumn(idx++, out FIRST_TARGET);
			row.GetColumn(idx++, out TARGETTPYE_NONTARGET);
			row.GetColumn(idx++, out SUCCESSRATE);
			row.GetColumn(idx++, out PRE_REUSETIME);
			row.GetColumn(idx++, out REUSETIME);
			row.GetColumn(idx++, out CASTING_TIME);
			row.GetColumn(idx++, out CASTING_GAUGE);
			row.GetColumn(idx++, out CASTING_MOTION);
			row.GetColumn(idx++, out CASTING_EFFECT);
			row.GetColumn(idx++, out CASTING_TARGET_EFFECT);
			row.GetColumn(idx++, out CASTING_MAGIC_LINE);
			row.GetColumn(idx++, out CASTING_SOUND);
			row.GetColumn(idx++, out SKILL_MOTION);
			row.GetColumn(idx++, out SKILL_TIME);
			row.GetColumn(idx++, out MAGIC_TIME);
			row.GetColumn(idx++, out KEEPTIME);
			row.GetColumn(idx++, out MAGIC_EFFECT);
			row.GetColumn(idx++, out MAGIC_SOUND);
			row.GetColumn(idx++, out cell);
			BULLETTYPE = ParseEnum(cell, eBulletType.NONE);
			row.GetColumn(idx++, out BULLETSPEED);
			// An out argument is always written by the callee, so the -1 from the field
			// initializer does not survive a failed read. These checks restore -1 when GetColumn
			// returns false.
			if (!row.GetColumn(idx++, out MARKING_VALUE))
				MARKING_VALUE = -1;
			if (!row.GetColumn(idx++, out CHANGE_MAGIC))
				CHANGE_MAGIC = -1;
			if (!row.GetColumn(idx++, out CHANGE_MAGIC_BACK))
				CHANGE_MAGIC_BACK = -1f;
			row.GetColumn(idx++, out CANCEL_BREAK);
			row.GetColumn(idx++, out UNCANCEL);
			row.GetColumn(idx++, out NON_SKILL_FLOOR);
			row.GetColumn(idx++, out SKILL_INFO);

			// Both lists are split before either is parsed, so the count check comes first. For
			// example, types "AMOUNT;HP" with values "10" throws, naming MAGICKIND and the counts
			// 2 and 1.
			row.GetColumn(idx++, out cell);
			string[] types = SplitList(cell);
			row.GetColumn(idx++, out cell);
			string[] values = SplitList(cell);
			if (types.Length != values.Length)
				throw new FormatException(string.Format("NrMagicInfo {0}: {1} parameter types but {2} values", MAGICKIND, types.Length, values.Length));

			// An unknown type keeps its slot as NONE, so it still pairs with the value at the same
			// index. The values are kept as raw strings for each parameter type to interpret.
			PARAMTYPES = new eParamType[types.Length];
			for (int i = 0; i < types.Length; i++)
				PARAMTYPES[i] = GetParamType(types[i]);
			PARAMVALUES = values;
		}

		/// <summary>
		/// The parameter type of that name; NONE for an unknown name.
		/// </summary>
		public static eParamType GetParamType(string param)
		{
			// The name is trimmed and then matched case-sensitively, so " HP" gives HP but "Hp"
			// gives NONE.
			return ParseEnum(param, eParamType.NONE);
		}

		/// <summary>
		/// Null or empty gives the fallback without parsing, and a cell of only spaces trims to
		/// empty, fails TryParse and also gives the fallback. Enum.TryParse also accepts numbers
		/// and comma-separated names. So a cell "2" gives the member with value 2, and an undefined
		/// number still parses instead of falling back.
		/// </summary>
		private static T ParseEnum<T>(string name, T fallback) where T : struct
		{
			T value;
			if (string.IsNullOrEmpty(name) || !Enum.TryParse<T>(name.Trim(), false, out value))
				return fallback;

			return value;
		}

		/// <summary>
		/// Empty entries are removed before trimming. For example, ";;A; B" gives ["A", "B"], but "
		/// ; A" gives ["", "A"]. That blank item becomes NONE in an enum list, and makes int.Parse
		/// throw in a kind list.
		/// </summary>
		private static string[] SplitList(string cell)
		{
			string[] items = cell.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < items.Length; i++)
				items[i] = items[i].Trim();
			return items;
		}
	}
}
