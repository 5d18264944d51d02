/*
 * Holds one row of the unit data table and turns its text columns into values the game can use.
 * SetData reads every column in a fixed sequence using a running index. Along the way it converts
 * the move and attack-move text into enums and replaces the name column with localized text. The
 * query methods then read those stored fields: they interpret the raw attack type and effect
 * strings, and they classify a unit by its Kind number.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	public partial class NrUnitInfo : ISetRow
	{
		/// <summary>
		/// SHUTTLE is an alias with the same underlying value as Shuttle, so the two compare equal.
		/// CheckMoveType has no case that produces either of them.
		/// </summary>
		public enum eMoveType
		{
			None,
			Ground,
			Air,
			Water,
			Fixed,
			Shuttle,
			SHUTTLE = Shuttle,
		}
		public enum eAttackType
		{
			Melee,
			Range
		}

		/// <summary>
		/// DISABLE shares None's value, so a row whose attack-move text matched nothing reads as
		/// both None and DISABLE.
		/// </summary>
		public enum eAttackMoveType
		{
			None,
			Ground,
			Air,
			Ground_Air,
			DISABLE = None,
		}

		public int Kind;
		public string Code = string.Empty;

		public int Type;

		// Name
		public string NameLangType = string.Empty;
		public string NameLangIDX = string.Empty;
		public string Name = string.Empty;

		// Lang
		public string ExplainLangType = string.Empty;
		public string ExplainLangIDX = string.Empty;

		public string ExplainLangIDX_2 = string.Empty;

		public int Level;

		public float AttackPower;
		public float AttackArea;
		public int GeneralSkill1;
		public int GeneralSkill2;
		public int GeneralSkill3;
		public int HP;
		/// <summary>
		/// Not read directly from a column: SetData fills it by passing the column text through
		/// CheckMoveType. AttackMoveType is filled the same way through CheckAttackType.
		/// </summary>
		public eMoveType MoveType;
		public eAttackMoveType AttackMoveType;

		/// <summary>
		/// Kept as the raw column text; GetAttackType turns it into an eAttackType only when asked.
		/// </summary>
		public string AttackType = string.Empty;
		public string AttackEffect = string.Empty;
		public float EffectParam1;

		public string Ai_Name = string.Empty;

		public float AttackRangeMin;
		public float AttackRangeMax;
		public float AttackAngle;
		public float AttackSpeed;
		public float MoveSpeed;
		public float AniMoveSpeed;
		public int Space;
		public float DropLimitSpace;
		public float WallattachDist;
		public int Size;
		public float Sight;
		public float BattleSight;

		// MakeCost
		public int Point;

		public int RequireSoldierMakeLevel;
		public int RequireHorseHouseMakeLevel;
		public int RequireTempleLevel;
		public int RequireGeneralMakeLevel;
		public int RequireUnitUpgradeLevel;
		public int RequireSpecialMakeLevel;
		public int RequireWeaponUpgradeLevel;
		// MakeCost
		public long MakeCostRice;
		public long MakeCostTree;

		// Health, Morale
		public int HPGaugeType;

		public int AgentPriority;
		public int MakeTime;
		public int ReUseTime;

		public byte EnterDefense;  //byte
		public byte JoinSoldierMover;  //byte
		public int sortnum;
		public int istrap;

		public string generalexplain = string.Empty;

		public int useHorse;

		public int RECHARGE_PRICE;

		public string attack_param = string.Empty;
		public float attack_KeyTime;
		public float attack_EndTime;
		public string UnitPrefName = string.Empty;

		public int Is3D;
		public int HitCode;

		public int BuyCash;

		public int Nation;

		public int i32BeaconUnitNum;

		public int canControl;

		public int BuffObjectKind;

		public int Regist_Status;
		public int Regist_Freeze;
		public int Regist_Bind;
		public int Regist_Deceive;

		public int DISPOSABLE;

		public bool UnitDropLimit;

		public NrUnitInfo()
		{
		}

		/// <summary>
		/// Columns are read strictly by position. col starts at 0 and each GetColumn call consumes
		/// one index, so inserting, removing or reordering a call shifts every later field onto the
		/// wrong column. Only the order of these calls matters, not the order in which the fields
		/// are declared.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int col = 0;

			row.GetColumn(col++, out Kind);
			row.GetColumn(col++, out Code);
			row.GetColumn(col++, out Type);

			row.GetColumn(col++, out NameLangType);
			row.GetColumn(col++, out NameLangIDX);
			row.GetColumn(col++, out Name);
			// The Name column is still read so that col stays aligned, but its value is then
			// replaced by the text NTextManager returns for the NameLangType and NameLangIDX pair.
			// Those two columns must therefore be read before this line.
			Name = NTextManager.Instance.GetText(NameLangType, NameLangIDX, string.Empty);

			row.GetColumn(col++, out ExplainLangType);
			row.GetColumn(col++, out ExplainLangIDX);

			row.GetColumn(col++, out ExplainLangIDX_2);

			row.GetColumn(col++, out Level);

			row.GetColumn(col++, out AttackPower);
			row.GetColumn(col++, out AttackArea);
			row.GetColumn(col++, out GeneralSkill1);
			row.GetColumn(col++, out GeneralSkill2);
			row.GetColumn(col++, out GeneralSkill3);
			row.GetColumn(col++, out HP);
			// Reused for two text columns, move type and attack-move type. Each is converted to
			// its enum right after being read, before the buffer is overwritten.
			string tmpStr;
			row.GetColumn(col++, out tmpStr);
			MoveType = CheckMoveType(tmpStr);
			row.GetColumn(col++, out AttackType);
			row.GetColumn(col++, out tmpStr);
			AttackMoveType = CheckAttackType(tmpStr);
			row.GetColumn(col++, out AttackEffect);
			row.GetColumn(col++, out EffectParam1);
			row.GetColumn(col++, out Ai_Name);
			row.GetColumn(col++, out AttackRangeMin);
			row.GetColumn(col++, out AttackRangeMax);
			row.GetColumn(col++, out AttackAngle);
			row.GetColumn(col++, out AttackSpeed);
			row.GetColumn(col++, out MoveSpeed);
			row.GetColumn(col++, out AniMoveSpeed);
			row.GetColumn(col++, out Space);
			row.GetColumn(col++, out DropLimitSpace);
			row.GetColumn(col++, out WallattachDist);
			row.GetColumn(col++, out Size);
			row.GetColumn(col++, out Sight);
			row.GetColumn(col++, out BattleSight);
			// MakeCost
			row.GetColumn(col++, out Point);
			row.GetColumn(col++, out RequireSoldierMakeLevel);
			row.GetColumn(col++, out RequireHorseHouseMakeLevel);
			row.GetColumn(col++, out RequireTempleLevel);
			row.GetColumn(col++, out RequireGeneralMakeLevel);
			row.GetColumn(col++, out RequireUnitUpgradeLevel);
			row.GetColumn(col++, out RequireSpecialMakeLevel);
			row.GetColumn(col++, out RequireWeaponUpgradeLevel);

			row.GetColumn(col++, out MakeCostRice);
			row.GetColumn(col++, out MakeCostTree);

			// Health, Morale
			row.GetColumn(col++, out HPGaugeType);

			row.GetColumn(col++, out AgentPriority);

			row.GetColumn(col++, out MakeTime);
			row.GetColumn(col++, out ReUseTime);

			row.GetColumn(col++, out EnterDefense);
			row.GetColumn(col++, out JoinSoldierMover);
			row.GetColumn(col++, out sortnum);
			row.GetColumn(col++, out istrap);

			row.GetColumn(col++, out generalexplain);
			row.GetColumn(col++, out useHorse);
			row.GetColumn(col++, out RECHARGE_PRICE);
			// The column order here is key time, end time, then attack_param, which differs from
			// the field declaration order. Keep this sequence when editing.
			row.GetColumn(col++, out attack_KeyTime);
			row.GetColumn(col++, out attack_EndTime);
			row.GetColumn(col++, out attack_param);
			row.GetColumn(col++, out UnitPrefName);
			row.GetColumn(col++, out Is3D);
			row.GetColumn(col++, out HitCode);

			row.GetColumn(col++, out BuyCash);

			row.GetColumn(col++, out Nation);

			row.GetColumn(col++, out i32BeaconUnitNum);

			row.GetColumn(col++, out canControl);

			row.GetColumn(col++, out BuffObjectKind);

			row.GetColumn(col++, out Regist_Status);
			row.GetColumn(col++, out Regist_Freeze);
			row.GetColumn(col++, out Regist_Bind);
			row.GetColumn(col++, out Regist_Deceive);

			// Advances past one column without storing it, so DISPOSABLE is read from the column
			// after the one that follows Regist_Deceive.
			++col;
			row.GetColumn(col++, out DISPOSABLE);
		}

		/// <summary>
		/// Only the exact, case-sensitive text "Range" gives Range. Anything else, including an
		/// empty string, falls back to Melee.
		/// </summary>
		public eAttackType GetAttackType()
		{
			if (AttackType == "Range")
				return eAttackType.Range;
			else
				return eAttackType.Melee;
		}

		/// <summary>
		/// "None" and "0" give an empty array. Any other text is split on '+', so "A+B" yields two
		/// entries, "A" and "B". An empty AttackEffect yields one empty entry rather than an empty
		/// array.
		/// </summary>
		public string[] GetAttackEffect()
		{
			if (AttackEffect == "None" ||
				AttackEffect == "0")
			{
				return new string[0];
			}
			return AttackEffect.Split(new char[] { '+' });
		}

		/// <summary>
		/// Classifies by Kind alone: exactly the six listed kinds return true, whatever the row's
		/// other fields hold.
		/// </summary>
		public bool IsDefenseTower()
		{
			switch (Kind)
			{
				case 997:
				case 998:
				case 1000:
				case 1001:
				case 1002:
				case 1003:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Only kinds 20 and 27 count as barricades; every other Kind returns false.
		/// </summary>
		public bool IsBarricade()
		{
			switch (Kind)
			{
				case 20:
				case 27:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Known move type text maps to the matching enum value; any other text maps to None.
		/// </summary>
		public eMoveType CheckMoveType(string tmpStr)
		{
			// Matching is exact and case-sensitive, so "ground" or "Shuttle" map to None.
			switch (tmpStr)
			{
				case "Ground":
					return eMoveType.Ground;
				case "Air":
					return eMoveType.Air;
				case "Water":
					return eMoveType.Water;
				case "Fixed":
					return eMoveType.Fixed;
				default:
					return eMoveType.None;
			}
		}

		/// <summary>
		/// The combined case needs the literal "Ground+Air". Any other text, including "None", maps
		/// to None.
		/// </summary>
		public eAttackMoveType CheckAttackType(string tmpStr)
		{
			switch (tmpStr)
			{
				case "Ground":
					return eAttackMoveType.Ground;
				case "Air":
					return eAttackMoveType.Air;
				case "Ground+Air":
					return eAttackMoveType.Ground_Air;
				default:
					return eAttackMoveType.None;
			}
		}
	}
}
