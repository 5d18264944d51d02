/*
 * Loads fixed building positions per map and sorts each row into one of five dictionaries keyed by
 * map kind. The row's buildingkind code picks the dictionary. NrPvpPalace reads up to eight
 * coordinate pairs per row. The table's getters each read one dictionary and return null when the
 * map kind is absent.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrPvpPalace : ISetRow
	{
		public int mapkind;
		public int buildingkind;
		public string buildingcode = string.Empty;
		public string buildingname = string.Empty;

		/// <summary>
		/// Eight candidate positions, read from the row as interleaved x/y columns 4 to 19.
		/// </summary>
		public int[] position_x = new int[8];
		public int[] position_y = new int[8];
		
		public NrPvpPalace(){
		}
		
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out mapkind);		
			row.GetColumn(index++, out buildingkind);		
			row.GetColumn(index++, out buildingcode);
			row.GetColumn(index++, out buildingname);
			row.GetColumn(index++, out position_x[0]);
			row.GetColumn(index++, out position_y[0]);
			row.GetColumn(index++, out position_x[1]);
			row.GetColumn(index++, out position_y[1]);
			row.GetColumn(index++, out position_x[2]);
			row.GetColumn(index++, out position_y[2]);
			row.GetColumn(index++, out position_x[3]);
			row.GetColumn(index++, out position_y[3]);
			row.GetColumn(index++, out position_x[4]);
			row.GetColumn(index++, out position_y[4]);
			row.GetColumn(index++, out position_x[5]);
			row.GetColumn(index++, out position_y[5]);
			row.GetColumn(index++, out position_x[6]);
			row.GetColumn(index++, out position_y[6]);
			row.GetColumn(index++, out position_x[7]);
			row.GetColumn(index++, out position_y[7]);
		}

		/// <summary>
		/// Counts a slot only when both coordinates are non-zero. For example, (12, 0) or (0, 7) is
		/// not counted, so a row with pairs (3,4), (0,7), (0,0) gives 1.
		/// </summary>
		public int GetPalacePosCnt()
		{
			int nRet = 0;
			for(int i=0 ; i<8 ; i++)
			{
				if(this.position_x[i] != 0 && this.position_y[i] != 0)
				{
					nRet++;
				}
			}

			return nRet;
		}
	}
	
	public class TablePvpPalaceInfo : NrTSingleton<TablePvpPalaceInfo>,ITable
	{
		private Dictionary<int , NrPvpPalace> pvpPalaceList = new Dictionary<int, NrPvpPalace>();
		private Dictionary<int , NrPvpPalace> pvpFarmList = new Dictionary<int, NrPvpPalace>();
		private Dictionary<int , NrPvpPalace> pvpBarrackList = new Dictionary<int, NrPvpPalace>();
		private Dictionary<int , NrPvpPalace> pvpTowerList = new Dictionary<int, NrPvpPalace>();
		private Dictionary<int , NrPvpPalace> pvpMillList = new Dictionary<int, NrPvpPalace>();
		
		private TablePvpPalaceInfo() {}
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			pvpPalaceList.Clear();
			pvpFarmList.Clear();
			pvpBarrackList.Clear();
			pvpTowerList.Clear();
			pvpMillList.Clear();
		}
		
		public void Add(ISetRow isr)
		{
			NrPvpPalace row = isr as NrPvpPalace;
			
			if(row != null)
			{
				Add(row.mapkind , row);
			}
			else
			{
				MPLOG.LogError("NrKnockbackSpeedInfo cast error!");	
			}
		}
		
		/// <summary>
		/// buildingkind picks the dictionary by the codes in the cases. Rows with any other code
		/// are dropped silently. Dictionary.Add throws if the same map kind comes twice for one
		/// code.
		/// </summary>
		public void Add(int index, NrPvpPalace info)
		{
			switch(info.buildingkind)
			{
			case 15:	pvpPalaceList.Add(index, info);		break;
			case 0:		pvpFarmList.Add(index, info);		break;
			case 10:	pvpBarrackList.Add(index, info);	break;
			case 998:	pvpTowerList.Add(index, info);		break;
			case 46:	pvpMillList.Add(index, info);		break;
			}	
		}

		public NrPvpPalace GetPalace(int index)
		{
			if(!pvpPalaceList.ContainsKey(index))
			{
				return null;
			}
			return pvpPalaceList[index];
		}

		public NrPvpPalace GetFarm(int index)
		{
			if(!pvpFarmList.ContainsKey(index))
			{
				return null;
			}
			return pvpFarmList[index];
		}		

		public NrPvpPalace GetBarrack(int index)
		{
			if(!pvpBarrackList.ContainsKey(index))
			{
				return null;
			}
			return pvpBarrackList[index];
		}

		public NrPvpPalace GetTower(int index)
		{
			if(!pvpTowerList.ContainsKey(index))
			{
				return null;
			}
			return pvpTowerList[index];
		}
		public NrPvpPalace GetMill(int index)
		{
			if(!pvpMillList.ContainsKey(index))
			{
				return null;
			}
			return pvpMillList[index];
		}
	}
} 
