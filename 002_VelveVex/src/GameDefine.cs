namespace DEFINE
{
	/// <summary>
	/// Definitions the screens read by kind: VIP kinds are the VIPKIND keys of the VIP table;
	/// territory types are the building kinds of the building rows (GameDef's KIND_ numbers where
	/// it names the building); unit types are kinds of the unit rows.
	/// </summary>
	public class GameDefine
	{
		public enum eVipKind
		{
			/// <summary>The row after the eleven kinds TableVipInfo reads by number.</summary>
			SPECIAL_ROULETTE_GAUGE = 12,
		}

		public enum eTERRITORY_TYPE
		{
			FARM = GameDef.KIND_FARM,
			PRISON = GameDef.KIND_PRISONCAMP,
			BARRACKS = GameDef.KIND_BARRACK,
			TRANSPORTER_TRAINING_CENTER = GameDef.KIND_TEMPLE,
			BATTLE_FIELD = GameDef.KIND_FORGE,
			PALACE = GameDef.KIND_PALACE,
			CASTLEDOOR = GameDef.KIND_CASTLEGATE,
			OBSTACLE = GameDef.KIND_BARRICADE,
			TREE_OLD_TYPE_FIRST = GameDef.KIND_LIFETREE,
			TREE_OLD_TYPE_TWO = GameDef.KIND_QUICKTREE,
			TREE_OLD_TYPE_THIRD = GameDef.KIND_GIANTTREE,
			HORSE_HABITAT = GameDef.KIND_HORSEHOUSE,
			KINGHT_BARRACKS = GameDef.KIND_CAVALRYCAMP,
			TREE_NEW_TYPE_FIRST = GameDef.KIND_GIANTTREE2X2,
			TREE_NEW_TYPE_SECOND = GameDef.KIND_QUICKTREE2X2,
			TREE_NEW_TYPE_THIRD = GameDef.KIND_GIANTTREE3X3,
			MARKET = GameDef.KIND_MARKET,
			MOAT = GameDef.KIND_MOAT,
			NEST = GameDef.KIND_DOGHOUSE,
			// Kinds GameDef names no constant for; numbers past its building kinds.
			ALTAR = 71,
			WONDER_ALTAR,
			BARTER,
			BREED,
			BUSINESS_SMALL,
			CASTLEDOOR2,
			CASTLEDOOR3,
			CASTLEDOOR4,
			OPERATION_TOWER,
			OTHER_LINE,
			PARADE_GROUND,
			ROBO_TOWER,
			STABLE,
			STABLE2,
			SUB_GATE,
			WALL_TOWER,
		}

		public enum eUNIT_TYPE
		{
			/// <summary>The arrow tower a wall tower carries.</summary>
			ARROW_TOWER_FOR_WALL = GameDef.KIND_WATCHTOWER,
			/// <summary>The breath of the wonder altar's dragon (a number no KIND_ constant takes).</summary>
			CURE_BREATH_OF_DRAGON_MIN = 1060,
		}
	}
}
