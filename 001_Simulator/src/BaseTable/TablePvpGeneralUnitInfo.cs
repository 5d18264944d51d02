/*
 * Indexes the general-to-unit PvP table twice, once for RTS battles and once for all other battle
 * types, and picks between them by battle type. Each row is kept in an info list for sort and
 * count lookups. It is also folded into a map from general kind to its distinct unit kinds. Add,
 * Clear and Release act on whichever store infoType currently selects, so SetInfoType must be
 * called before loading or clearing. Most getters that take a battle type also reset infoType as a
 * side effect.
 */
using System;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class TablePvpGeneralUnitInfo : NrTSingleton<TablePvpGeneralUnitInfo>,ITable
	{
		/// <summary>
		/// Shared selector for the store that Add, Clear and Release touch. It starts on RTS.
		/// </summary>
		private GameDef.eBattleType infoType = GameDef.eBattleType.RTS;

		// key == 대표유닛종류, value == 세부유닛종류리스트
		private Dictionary<int, List<int>> rts_table = new Dictionary<int, List<int>>();
		private Dictionary<int, List<int>> usemap_table = new Dictionary<int, List<int>>();

		private List<NrPvpGeneralUnitInfo> rts_infoList = new List<NrPvpGeneralUnitInfo>();
		private List<NrPvpGeneralUnitInfo> usemap_infoList = new List<NrPvpGeneralUnitInfo>();

		private TablePvpGeneralUnitInfo() {}

		private Dictionary<int,List<int>> GetTable(GameDef.eBattleType type)
		{
			// RTS selects the rts store, and every other battle type shares the usemap store. The
			// same split applies in GetInfoList.
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			
			return usemap_table;
		}

		private List<NrPvpGeneralUnitInfo> GetInfoList(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.RTS)
				return rts_infoList;
			
			return usemap_infoList;
		}

		public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			infoType = GameDef.GetBattleType(battleType);
		}

		public void SetInfoType(GameDef.eBattleType battleType)
		{
			infoType = battleType;
		}

		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			GetTable(infoType).Clear();
			GetInfoList(infoType).Clear();
		}
		
		public void Release()
		{
			GetTable(infoType).Clear();
			GetInfoList(infoType).Clear();
		}
		
		/// <summary>
		/// Rows that are not NrPvpGeneralUnitInfo are logged and skipped.
		/// </summary>
		public void Add(ISetRow isr)
		{
			NrPvpGeneralUnitInfo row = isr as NrPvpGeneralUnitInfo;
			if(row != null)
			{
				// The info list keeps every row, duplicates included. The map below keeps each
				// unit kind only once per general kind.
				GetInfoList(infoType).Add(row);
				
				Add(row.GeneralKind, row.privateKind);
			}
			else
			{
				MPLOG.LogError("NrPvpGeneralUnitInfo cast error!");	
			}
		}
		
		public void Add(int generalKind, int unitkind)
		{
			Dictionary<int, List<int>> info_table = GetTable(infoType);

			if (!info_table.ContainsKey(generalKind))
			{
				List<int> list = new List<int>();
				list.Add(unitkind);
				info_table.Add(generalKind,list);
			}
			else
			{
				if (!info_table[generalKind].Contains(unitkind))
					info_table[generalKind].Add(unitkind);
			}
		}
		
		/// <summary>
		/// Switches infoType to the queried battle type as well as returning the number of general
		/// kinds.
		/// </summary>
		public int GetCount(Simulator.SimBattleRoom.eType battleType)
		{
			SetInfoType(battleType);
			return GetTable(GameDef.GetBattleType(battleType)).Count;
		}
		
		public int GetCount(GameDef.eBattleType battleType)
		{
			SetInfoType(battleType);
			return GetTable(battleType).Count;
		}
		
		public List<int> GetUnitList(int generalKind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetUnitList(generalKind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// Returns the stored list itself, so a caller's changes show up in the table. Returns null
		/// when the general kind was never added.
		/// </summary>
		public List<int> GetUnitList(int generalKind, GameDef.eBattleType battleType)
		{
			Dictionary<int, List<int>> info_table = GetTable(battleType);

			SetInfoType(battleType);
			if (!info_table.ContainsKey(generalKind))
				return null;
			
			return info_table[generalKind];
		}

		public Dictionary<int, List<int>> GetGeneralUnitInfo(Simulator.SimBattleRoom.eType battleType)
		{
			SetInfoType(battleType);
			return GetTable(GameDef.GetBattleType(battleType));
		}

		public Dictionary<int, List<int>> GetGeneralUnitInfo(GameDef.eBattleType battleType)
		{
			SetInfoType(battleType);
			return GetTable(battleType);
		}

		public int GetUnitSortNum(int generalkind, int unitkind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetUnitSortNum(generalkind, unitkind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// Scans rows in load order and returns the sort of the first row matching both kinds.
		/// Returns 0 when none matches.
		/// </summary>
		public int GetUnitSortNum(int generalkind, int unitkind, GameDef.eBattleType battleType)
		{
			SetInfoType(battleType);
			List<NrPvpGeneralUnitInfo> list = GetInfoList(battleType);

			for (int i=0; i<list.Count; ++i)
			{
				NrPvpGeneralUnitInfo item = list[i];

				int privatekind = item.privateKind;
				if (item.GeneralKind == generalkind && privatekind == unitkind)
					return item.sort;
			}

			return 0;
		}

		public int GetUnitDefaultCount(int generalkind, int unitkind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetUnitDefaultCount(generalkind, unitkind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// Unlike GetUnitSortNum, this does not change infoType. Returns 0 when no row matches.
		/// </summary>
		public int GetUnitDefaultCount(int generalkind, int unitkind, GameDef.eBattleType battleType)
		{
			List<NrPvpGeneralUnitInfo> list = GetInfoList(battleType);
			
			for (int i=0; i<list.Count; ++i)
			{
				NrPvpGeneralUnitInfo item = list[i];
				
				int privatekind = item.privateKind;
				if (item.GeneralKind == generalkind && privatekind == unitkind)
					return item.defaultCount;
			}
			
			return 0;
		}
	}
}
