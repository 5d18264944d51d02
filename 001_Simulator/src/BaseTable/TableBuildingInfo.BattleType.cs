namespace BaseTable
{
	/// <summary>
	/// The calls of TableBuildingInfo that name a battle room type.
	/// </summary>
	public partial class TableBuildingInfo
	{
		/// <summary>
		/// Building kinds the callers name (the kind column of the building rows).
		/// </summary>
		public enum Kind
		{
			KINGDOM = GameDef.KIND_PALACE,
		}

		/// <summary>
		/// The set a battle room type reads: the PvP rows for the RTS rooms, the custom-map rows for
		/// USEMAP, the siege rows for every other room.
		/// </summary>
		public NrBuildingInfoType GetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			switch (GameDef.GetBattleType(battleType))
			{
				case GameDef.eBattleType.RTS:
					return NrBuildingInfoType.PVP;
				case GameDef.eBattleType.USEMAP:
					return NrBuildingInfoType.USEMAP;
				default:
					return NrBuildingInfoType.SIEGE;
			}
		}

		public NrBuildingInfo Get(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(kind, GetInfoType(battleType));
		}

		public NrBuildingInfo Get(int kind, int level, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(kind, level, GetInfoType(battleType));
		}

		/// <summary>
		/// The soldiers a building trains: barracks and temples normal soldiers, horse houses
		/// cavalry, workshops machines; ALL for any other kind.
		/// </summary>
		public static GameDef.eSOLIDER_TYPE get_soldier_type(int buildingKind)
		{
			switch (buildingKind)
			{
				case GameDef.KIND_BARRACK:
				case GameDef.KIND_TEMPLE:
					return GameDef.eSOLIDER_TYPE.NORMAL;
				case GameDef.KIND_HORSEHOUSE:
					return GameDef.eSOLIDER_TYPE.CAVALRY;
				case GameDef.KIND_WORKSHOP:
					return GameDef.eSOLIDER_TYPE.MECHANIC;
				default:
					return GameDef.eSOLIDER_TYPE.ALL;
			}
		}

		/// <summary>
		/// What a building's collect gives: farms and mills food, lumber mills tree, horse houses
		/// horses; ETC for any other kind. The kinds are the same in every info set.
		/// </summary>
		public static GameDef.eResourceType GetResourceFromKind(int buildingKind, NrBuildingInfoType type)
		{
			switch (buildingKind)
			{
				case GameDef.KIND_FARM:
				case GameDef.KIND_MILL:
					return GameDef.eResourceType.FOOD;
				case GameDef.KIND_LUMBER:
					return GameDef.eResourceType.TREE;
				case GameDef.KIND_HORSEHOUSE:
					return GameDef.eResourceType.HORSE;
				default:
					return GameDef.eResourceType.ETC;
			}
		}
	}
}
