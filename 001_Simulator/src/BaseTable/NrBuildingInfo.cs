/*
 * Holds one row of the building table as public fields. SetData fills them by reading the row's
 * columns by position, from 0 to 53, in the same order as the fields are declared. The object
 * keeps no other state and has no lookups of its own; it is used through ISetRow.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// One building kind at one level.
	/// Row layout: Kind, Level, Code, Name, Type, LangType, LangIDX, NameLangType, NameLangIDX, EXPLAIN2_LANG_TYPE, EXPLAIN2_LANG_IDX, PrefPath, IMG_NUM, HP, SizeX, SizeY, Space, HitCode, BuildTime, CostRice, CostTree, CostStone, CostIron, CostCash, CapacityResource, CapacitySoldier, ProductionRate, CAPACITY_HORSE, HorseNum, horse_make_get, horse_make_time, ENCAHNT_HP, ENCAHNT_GOLD, ENCAHNT_TIME, BOOST_CASH, UPGRADE_TIME, SAFEMONEY_CAPACITY, SAFEMONEY_INSERTTIME, PRODUCE_ITEM_KIND, RequirePalaceLevel, RequireGroundLevel, RequireSoldierMakeLevel, RequireSpecialMakeLevel, RequireHorseHouseMakeLevel, RequireGeneralMakeLevel, RequireTempleLevel, TreatmentCompleteTime, EnterDefense, GroupKind, UnitKind, MakeCostRice, MakeCostTree, i32DestroyCost, i32DestroyTime.
	/// </summary>
	public class NrBuildingInfo : ISetRow
	{
		/// <summary>
		/// Column 0. Fields are declared in the same order SetData reads them, so a field moved
		/// here must be moved in SetData too.
		/// </summary>
		public int	Kind;
		public int	Level;
		/// <summary>
		/// These string fields start empty. Every GetColumn out read in SetData overwrites them, so
		/// the empty value holds only until SetData runs.
		/// </summary>
		public string	Code = string.Empty;
		public string	Name = string.Empty;
		public int	Type;
		public string	LangType = string.Empty;
		public string	LangIDX = string.Empty;
		public string	NameLangType = string.Empty;
		public string	NameLangIDX = string.Empty;
		public string	EXPLAIN2_LANG_TYPE = string.Empty;
		public string	EXPLAIN2_LANG_IDX = string.Empty;
		public string	PrefPath = string.Empty;
		public int	IMG_NUM;
		public int	HP;
		public int	SizeX;
		public int	SizeY;
		public int	Space;
		public int	HitCode;
		public int	BuildTime;
		public int	CostRice;
		public int	CostTree;
		public int	CostStone;
		public int	CostIron;
		public int	CostCash;
		public int	CapacityResource;
		public int	CapacitySoldier;
		/// <summary>
		/// ProductionRate is column 26 and the one float field; every other numeric field in this
		/// row is an int.
		/// </summary>
		public float	ProductionRate;
		public int	CAPACITY_HORSE;
		public int	HorseNum;
		public int	horse_make_get;
		public int	horse_make_time;
		public int	ENCAHNT_HP;
		public int	ENCAHNT_GOLD;
		public int	ENCAHNT_TIME;
		public int	BOOST_CASH;
		public int	UPGRADE_TIME;
		public int	SAFEMONEY_CAPACITY;
		public int	SAFEMONEY_INSERTTIME;
		public int	PRODUCE_ITEM_KIND;
		public int	RequirePalaceLevel;
		public int	RequireGroundLevel;
		public int	RequireSoldierMakeLevel;
		public int	RequireSpecialMakeLevel;
		public int	RequireHorseHouseMakeLevel;
		public int	RequireGeneralMakeLevel;
		public int	RequireTempleLevel;
		public int	TreatmentCompleteTime;
		public int	EnterDefense;
		public int	GroupKind;
		public int	UnitKind;
		public int	MakeCostRice;
		public int	MakeCostTree;
		/// <summary>What taking the building down costs (rice) and how long it takes (seconds).</summary>
		public int	i32DestroyCost;
		public int	i32DestroyTime;

		public NrBuildingInfo()
		{
		}

		/// <summary>
		/// Reads each column through a running index, so a column's position is its call's place in
		/// this sequence: Kind is 0, ProductionRate 26 and i32DestroyTime 53, for 54 columns in
		/// all. No GetColumn result is checked, so a missing or bad cell is not reported, and each
		/// field takes whatever the out read wrote. A column added in the middle of the data shifts
		/// every later field by one.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out Kind);
			row.GetColumn(idx++, out Level);
			row.GetColumn(idx++, out Code);
			row.GetColumn(idx++, out Name);
			row.GetColumn(idx++, out Type);
			row.GetColumn(idx++, out LangType);
			row.GetColumn(idx++, out LangIDX);
			row.GetColumn(idx++, out NameLangType);
			row.GetColumn(idx++, out NameLangIDX);
			row.GetColumn(idx++, out EXPLAIN2_LANG_TYPE);
			row.GetColumn(idx++, out EXPLAIN2_LANG_IDX);
			row.GetColumn(idx++, out PrefPath);
			row.GetColumn(idx++, out IMG_NUM);
			row.GetColumn(idx++, out HP);
			row.GetColumn(idx++, out SizeX);
			row.GetColumn(idx++, out SizeY);
			row.GetColumn(idx++, out Space);
			row.GetColumn(idx++, out HitCode);
			row.GetColumn(idx++, out BuildTime);
			row.GetColumn(idx++, out CostRice);
			row.GetColumn(idx++, out CostTree);
			row.GetColumn(idx++, out CostStone);
			row.GetColumn(idx++, out CostIron);
			row.GetColumn(idx++, out CostCash);
			row.GetColumn(idx++, out CapacityResource);
			row.GetColumn(idx++, out CapacitySoldier);
			row.GetColumn(idx++, out ProductionRate);
			row.GetColumn(idx++, out CAPACITY_HORSE);
			row.GetColumn(idx++, out HorseNum);
			row.GetColumn(idx++, out horse_make_get);
			row.GetColumn(idx++, out horse_make_time);
			row.GetColumn(idx++, out ENCAHNT_HP);
			row.GetColumn(idx++, out ENCAHNT_GOLD);
			row.GetColumn(idx++, out ENCAHNT_TIME);
			row.GetColumn(idx++, out BOOST_CASH);
			row.GetColumn(idx++, out UPGRADE_TIME);
			row.GetColumn(idx++, out SAFEMONEY_CAPACITY);
			row.GetColumn(idx++, out SAFEMONEY_INSERTTIME);
			row.GetColumn(idx++, out PRODUCE_ITEM_KIND);
			row.GetColumn(idx++, out RequirePalaceLevel);
			row.GetColumn(idx++, out RequireGroundLevel);
			row.GetColumn(idx++, out RequireSoldierMakeLevel);
			row.GetColumn(idx++, out RequireSpecialMakeLevel);
			row.GetColumn(idx++, out RequireHorseHouseMakeLevel);
			row.GetColumn(idx++, out RequireGeneralMakeLevel);
			row.GetColumn(idx++, out RequireTempleLevel);
			row.GetColumn(idx++, out TreatmentCompleteTime);
			row.GetColumn(idx++, out EnterDefense);
			row.GetColumn(idx++, out GroupKind);
			row.GetColumn(idx++, out UnitKind);
			row.GetColumn(idx++, out MakeCostRice);
			row.GetColumn(idx++, out MakeCostTree);
			// The last two reads are columns 52 and 53. A row with fewer columns still reaches
			// these calls, and their results are ignored like the rest.
			row.GetColumn(idx++, out i32DestroyCost);
			row.GetColumn(idx++, out i32DestroyTime);
		}
	}
}
