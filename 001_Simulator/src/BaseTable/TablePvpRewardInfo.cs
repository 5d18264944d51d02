/*
 * Loads reward amounts per building kind into a singleton dictionary. Rows come in through Add,
 * keyed by their buildingkind, and callers read them by kind or as the whole dictionary.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrPvpReward : ISetRow
	{
		public int buildingkind;
		public string buildingcode = string.Empty;
		public string buildingname = string.Empty;
		public int reward;
		
		public NrPvpReward(){
		}
		
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			// Columns are read by fixed position 0 to 3.
			row.GetColumn(0, out buildingkind);		
			row.GetColumn(1, out buildingcode);
			row.GetColumn(2, out buildingname);
			row.GetColumn(3, out reward);
		}
	}
	
	public class TablePvpRewardInfo : NrTSingleton<TablePvpRewardInfo>,ITable
	{
		public Dictionary<int , NrPvpReward> PvpRewardList = new Dictionary<int, NrPvpReward>();
		
		private TablePvpRewardInfo() {}
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			PvpRewardList.Clear();
			
		}
		
		public void Add(ISetRow isr)
		{
			NrPvpReward row = isr as NrPvpReward;
			
			if(row != null)
			{
				Add(row.buildingkind , row);
			}
			else
			{
				MPLOG.LogError("NrKnockbackSpeedInfo cast error!");	
			}
		}
		
		/// <summary>
		/// Dictionary.Add throws if the same building kind appears twice.
		/// </summary>
		public void Add(int buildKind, NrPvpReward info)
		{
			PvpRewardList.Add(buildKind , info);
		}

		public int GetCount()
		{
			return PvpRewardList.Count;
		}

		
		/// <summary>
		/// Returns null for a building kind that has no reward row.
		/// </summary>
		public NrPvpReward Get(int buildingkind)
		{
			if(!PvpRewardList.ContainsKey(buildingkind))
			{
				return null;
			}
			return PvpRewardList[buildingkind];
		}

		/// <summary>
		/// Returns the stored dictionary itself, not a copy, so changes made through it change the
		/// table.
		/// </summary>
		public Dictionary<int , NrPvpReward> GetBuildList()
		{
			return PvpRewardList;
		}
	}
} 
