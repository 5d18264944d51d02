/*
 * Loads per-map building placement rows into a fixed array of 100 slots for each map index. A
 * row's 1-based indexcount decides its slot. Add sends each parsed row to AddBuildingInfo. The
 * getters read a whole map's array, one slot, or the first slot holding a given building kind.
 */
using UnityEngine;
using ValtaNix;
using System.Collections.Generic;

namespace BaseTable
{
	public class NrPvpMapSetting : ISetRow
	{
		public int mapindex;
		public int indexcount;
		public int pvpmapkind;
		public int buildingkind;
		public string buildingcode = string.Empty;
		public string buildingname = string.Empty;
		public int building_lv;
		public int count;
		public int remake;
		public int position_x;
		public int position_y;
		public int random_position;


		public NrPvpMapSetting()
		{
		}
		
		/// <summary>
		/// Columns are read by fixed position 0 to 11.
		/// </summary>
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			row.GetColumn(0, out mapindex);
			row.GetColumn(1, out indexcount);
			row.GetColumn(2, out pvpmapkind);
			row.GetColumn(3, out buildingkind);
			row.GetColumn(4, out buildingcode);
			row.GetColumn(5, out buildingname);
			row.GetColumn(6, out building_lv);
			row.GetColumn(7, out count);
			row.GetColumn(8, out remake);
			row.GetColumn(9, out position_x);
			row.GetColumn(10, out position_y);
			row.GetColumn(11, out random_position);
		}
		
	}
	
	public class TablePvpMapSetting : NrTSingleton<TablePvpMapSetting>,ITable
	{
		public Dictionary<int , NrPvpMapSetting[]> pvpmapsettingtable = new Dictionary<int, NrPvpMapSetting[]>();

		private TablePvpMapSetting() {}
		
		public Dictionary<int , NrPvpMapSetting[]> PvpMapSettingTable{
		get{
				return pvpmapsettingtable;
		}
		}

		public Dictionary<int , NrPvpMapSetting[]>.KeyCollection GetKindList()
		{
			return PvpMapSettingTable.Keys;
		}

		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			pvpmapsettingtable.Clear();
		}
		
		public void Add(ISetRow isr)
		{
			NrPvpMapSetting row = isr as NrPvpMapSetting;
			if(row != null)
			{
				AddBuildingInfo(row.mapindex, row.indexcount,row);
			}
			else
			{
				MPLOG.LogError("NrBuildingInfo cast error!");	
			}
		}
		
		/// <summary>
		/// indexcount is 1-based and must lie in 1 to 100. Row indexcount 1 goes to slot 0, and 100
		/// goes to slot 99. A later row with the same pair replaces the earlier one.
		/// </summary>
		public void AddBuildingInfo(int mapindex , int indexcount, NrPvpMapSetting info)
		{
			if(!PvpMapSettingTable.ContainsKey(mapindex))
			{
				// Slots without a row stay null, so callers of Get(mapindex) must skip nulls.
				NrPvpMapSetting[] array = new NrPvpMapSetting[100];
				PvpMapSettingTable.Add(mapindex , array);
			}

			PvpMapSettingTable[mapindex][indexcount-1] = info;
		}
		
		public NrPvpMapSetting[] Get(int mapindex)
		{
			if(!PvpMapSettingTable.ContainsKey(mapindex))
			{
				return null;
			}
			return PvpMapSettingTable[mapindex];
		}

		/// <summary>
		/// Checks all 100 slots in order and returns the lowest-numbered non-null slot whose
		/// buildingkind matches. Returns null when the map or kind is missing.
		/// </summary>
		public NrPvpMapSetting GetFromKind(int mapindex, int kind)
		{
			if(!PvpMapSettingTable.ContainsKey(mapindex))
			{
				return null;
			}

			for(int i=0;i<100;i++)
			{
				if(PvpMapSettingTable[mapindex][i] != null && PvpMapSettingTable[mapindex][i].buildingkind == kind)
				{
					return PvpMapSettingTable[mapindex][i];
				}
			}

			return null;
		}


		public NrPvpMapSetting Get(int mapindex, int indexcount)
		{
			// Only indexcount 1 to 99 is accepted here, so slots 0 to 98 can be read through this
			// overload.
			if (indexcount < 1 || indexcount > 99)
				return null;

			if(!PvpMapSettingTable.ContainsKey(mapindex))
			{
				return null;
			}

			return PvpMapSettingTable[mapindex][indexcount-1];
		}
	}

}
