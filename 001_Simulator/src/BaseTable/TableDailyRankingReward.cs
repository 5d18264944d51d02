/*
 * Loads daily ranking reward rows and indexes them per ranking type, PVP or Realm. Each row is
 * indexed by grade, and rows with a positive tier_group are also indexed by tier. Add routes each
 * row by rank_type into one grade dictionary and at most one tier dictionary, and rows of any
 * other rank type are not stored. Get picks the grade list for the type and returns the first row
 * whose inclusive min_ranking..max_ranking range holds the rank. The list and count accessors
 * return null or 0 when the type or key is unknown.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	//-------------------------------------------------------------------------------------------------
	public class NrDailyRankingRewardInfo : ISetRow
	{
		/// <summary>
		/// Compared against NeDailyRank.RankingType values cast to int to choose the PVP or Realm
		/// dictionaries.
		/// </summary>
		public byte							rank_type;
		public int							grade;
		/// <summary>
		/// min_ranking and max_ranking are both inclusive bounds in Get_RealmInfo and Get_PVPInfo.
		/// </summary>
		public int							min_ranking;
		public int							max_ranking;
		public int							reward_exploit;
		public int							reward_gold;
		public int							reward_gem;
		public int							reward_boostkind;
		public int							reward_item_kind;
		public int							reward_item_level;
		public int							reward_item_num;
		public int							reward_rune_kind;
		public int							reward_rune_level;
		public int							reward_rune_num;
		public int							sort_num;
		/// <summary>
		/// Only values above 0 put the row into a tier dictionary; 0 or less means the row is
		/// indexed by grade alone.
		/// </summary>
		public int							tier_group;

		public NrDailyRankingRewardInfo()
		{
		}

		/// <summary>
		/// Columns are read by position in field order, 0 through 15. Inserting or reordering a
		/// column shifts every later field.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int nindex = 0;
			row.GetColumn(nindex++, out rank_type);
			row.GetColumn(nindex++, out grade);
			row.GetColumn(nindex++, out min_ranking);
			row.GetColumn(nindex++, out max_ranking);
			row.GetColumn(nindex++, out reward_exploit);
			row.GetColumn(nindex++, out reward_gold);
			row.GetColumn(nindex++, out reward_gem);
			row.GetColumn(nindex++, out reward_boostkind);
			row.GetColumn(nindex++, out reward_item_kind);
			row.GetColumn(nindex++, out reward_item_level);
			row.GetColumn(nindex++, out reward_item_num);
			row.GetColumn(nindex++, out reward_rune_kind);
			row.GetColumn(nindex++, out reward_rune_level);
			row.GetColumn(nindex++, out reward_rune_num);
			row.GetColumn(nindex++, out sort_num);
			row.GetColumn(nindex++, out tier_group);
		}
	};
	
	//-------------------------------------------------------------------------------------------------
	public class TableDailyRankingReward : NrTSingleton<TableDailyRankingReward>, ITable
	{
		// Grade, List
		public Dictionary<int, List<NrDailyRankingRewardInfo>>	dic_Realm_RewardInfo = new Dictionary<int, List<NrDailyRankingRewardInfo>>();
		/// <summary>
		/// PVP counterpart of the grade-keyed Realm dictionary above. Each list keeps rows in load
		/// order.
		/// </summary>
		public Dictionary<int, List<NrDailyRankingRewardInfo>>	dic_PVP_RewardInfo = new Dictionary<int, List<NrDailyRankingRewardInfo>>();

		/// <summary>
		/// The tier-keyed dictionaries hold the same row objects as the grade dictionaries, not
		/// copies.
		/// </summary>
		public Dictionary<int, List<NrDailyRankingRewardInfo>>	dic_Realm_TierRewardInfo = new Dictionary<int, List<NrDailyRankingRewardInfo>>();
		public Dictionary<int, List<NrDailyRankingRewardInfo>>	dic_PVP_TierRewardInfo = new Dictionary<int, List<NrDailyRankingRewardInfo>>();

		private TableDailyRankingReward()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// Clear empties all four dictionaries, so a reload starts from nothing.
		/// </summary>
		public void Clear()
		{
			dic_Realm_RewardInfo.Clear();
			dic_PVP_RewardInfo.Clear();

			dic_Realm_TierRewardInfo.Clear();
			dic_PVP_TierRewardInfo.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrDailyRankingRewardInfo t = isr as NrDailyRankingRewardInfo;
			if (t != null)
			{
				// A rank_type that is neither PVP nor Realm falls through both branches, so the
				// row is dropped without any log.
				if (t.rank_type == (int)NeDailyRank.RankingType.PVP)
				{
					Add_PVPInfo(t.grade, t);

					// The same object is added to both the grade and tier indexes.
					if (t.tier_group > 0)
					{
						Add_TierPVPInfo(t.tier_group, t);
					}
				}
				else if (t.rank_type == (int)NeDailyRank.RankingType.Realm)
				{
					Add_RealmInfo(t.grade, t);
					
					if (t.tier_group > 0)
					{
						Add_TierRealmInfo(t.tier_group, t);
					}
				}
			}
			else
			{
				MPLOG.LogError("NrExploitBoostInfo cast error!");
			}
		}

		
		/// <summary>
		/// Like the three helpers below, this creates the list on the first row for a key and
		/// appends later rows in load order.
		/// </summary>
		public void Add_TierRealmInfo(int a_nTier, NrDailyRankingRewardInfo a_info)
		{
			if (dic_Realm_TierRewardInfo.ContainsKey(a_nTier) == false)
			{
				List<NrDailyRankingRewardInfo>	list = new List<NrDailyRankingRewardInfo>();
				list.Add(a_info);
				dic_Realm_TierRewardInfo.Add(a_nTier, list);
			}
			else
			{
				dic_Realm_TierRewardInfo[a_nTier].Add(a_info);
			}
		}

		public void Add_TierPVPInfo(int a_nTier, NrDailyRankingRewardInfo a_info)
		{
			if (dic_PVP_TierRewardInfo.ContainsKey(a_nTier) == false)
			{
				List<NrDailyRankingRewardInfo>	list = new List<NrDailyRankingRewardInfo>();
				list.Add(a_info);
				dic_PVP_TierRewardInfo.Add(a_nTier, list);
			}
			else
			{
				dic_PVP_TierRewardInfo[a_nTier].Add(a_info);
			}
		}

		public void Add_RealmInfo(int a_nGrade, NrDailyRankingRewardInfo a_info)
		{
			if (dic_Realm_RewardInfo.ContainsKey(a_nGrade) == false)
			{
				List<NrDailyRankingRewardInfo>	list = new List<NrDailyRankingRewardInfo>();
				list.Add(a_info);
				dic_Realm_RewardInfo.Add(a_nGrade, list);
			}
			else
			{
				dic_Realm_RewardInfo[a_nGrade].Add(a_info);
			}
		}

		public void Add_PVPInfo(int a_nGrade, NrDailyRankingRewardInfo a_info)
		{
			if (dic_PVP_RewardInfo.ContainsKey(a_nGrade) == false)
			{
				List<NrDailyRankingRewardInfo>	list = new List<NrDailyRankingRewardInfo>();
				list.Add(a_info);
				dic_PVP_RewardInfo.Add(a_nGrade, list);
			}
			else
			{
				dic_PVP_RewardInfo[a_nGrade].Add(a_info);
			}
		}

		/// <summary>
		/// Dispatches on rank type. An unknown type returns null.
		/// </summary>
		public NrDailyRankingRewardInfo Get(byte a_byRankType, int a_nGrade, int a_nRank)
		{
			if (a_byRankType == (int)NeDailyRank.RankingType.PVP)
			{
				return Get_PVPInfo(a_nGrade, a_nRank);
			}
			else if (a_byRankType == (int)NeDailyRank.RankingType.Realm)
			{
				return Get_RealmInfo(a_nGrade, a_nRank);
			}
			return null;
		}

		/// <summary>
		/// Rows are checked in load order, so if ranges overlap the earlier row wins. For example,
		/// with rows [1,1] and [2,10], rank 5 skips the first because 5 &gt; 1 and returns the
		/// second. Rank 0 is below both rows and gives null.
		/// </summary>
		public NrDailyRankingRewardInfo Get_RealmInfo(int a_nGrade, int a_nRank)
		{
			if (dic_Realm_RewardInfo.ContainsKey(a_nGrade) == false)
			{
				return null;
			}

			List<NrDailyRankingRewardInfo>	list = dic_Realm_RewardInfo[a_nGrade];
			for (int i = 0; i < list.Count; i++)
			{
				if (a_nRank < list[i].min_ranking)
				{
					continue;
				}
				if (a_nRank > list[i].max_ranking)
				{
					continue;
				}
				return list[i];
			}
			return null;
		}

		/// <summary>
		/// Same search as Get_RealmInfo, run over the PVP grade lists.
		/// </summary>
		public NrDailyRankingRewardInfo Get_PVPInfo(int a_nGrade, int a_nRank)
		{
			if (dic_PVP_RewardInfo.ContainsKey(a_nGrade) == false)
			{
				return null;
			}

			List<NrDailyRankingRewardInfo>	list = dic_PVP_RewardInfo[a_nGrade];
			for (int i = 0; i < list.Count; i++)
			{
				if (a_nRank < list[i].min_ranking)
				{
					continue;
				}
				if (a_nRank > list[i].max_ranking)
				{
					continue;
				}
				return list[i];
			}
			return null;
		}

		/// <summary>
		/// Returns the stored list itself, so a caller's edits change the table.
		/// </summary>
		public List<NrDailyRankingRewardInfo> Get_ListInfo(byte a_byRankType, int a_nGrade)
		{
			if (a_byRankType == (int)NeDailyRank.RankingType.PVP)
			{
				if (dic_PVP_RewardInfo.ContainsKey(a_nGrade) == true)
				{
					return dic_PVP_RewardInfo[a_nGrade];
				}
			}
			else if (a_byRankType == (int)NeDailyRank.RankingType.Realm)
			{
				if (dic_Realm_RewardInfo.ContainsKey(a_nGrade) == true)
				{
					return dic_Realm_RewardInfo[a_nGrade];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns 0 for an unknown type or grade, so a caller can test for rewards without a null
		/// check.
		/// </summary>
		public int Get_ListCount(byte a_byRankType, int a_nGrade)
		{
			if (a_byRankType == (int)NeDailyRank.RankingType.PVP)
			{
				if (dic_PVP_RewardInfo.ContainsKey(a_nGrade) == true)
				{
					return dic_PVP_RewardInfo[a_nGrade].Count;
				}
			}
			else if (a_byRankType == (int)NeDailyRank.RankingType.Realm)
			{
				if (dic_Realm_RewardInfo.ContainsKey(a_nGrade) == true)
				{
					return dic_Realm_RewardInfo[a_nGrade].Count;
				}
			}
			return 0;
		}

		/// <summary>
		/// Same as Get_ListInfo but keyed by tier_group. It only holds rows loaded with tier_group
		/// &gt; 0.
		/// </summary>
		public List<NrDailyRankingRewardInfo> Get_TierListInfo(byte a_byRankType, int a_nTier)
		{
			if (a_byRankType == (int)NeDailyRank.RankingType.PVP)
			{
				if (dic_PVP_TierRewardInfo.ContainsKey(a_nTier) == true)
				{
					return dic_PVP_TierRewardInfo[a_nTier];
				}
			}
			else if (a_byRankType == (int)NeDailyRank.RankingType.Realm)
			{
				if (dic_Realm_TierRewardInfo.ContainsKey(a_nTier) == true)
				{
					return dic_Realm_TierRewardInfo[a_nTier];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns 0 when the type is unknown or no row of that tier was loaded.
		/// </summary>
		public int Get_TierListCount(byte a_byRankType, int a_nTier)
		{
			if (a_byRankType == (int)NeDailyRank.RankingType.PVP)
			{
				if (dic_PVP_TierRewardInfo.ContainsKey(a_nTier) == true)
				{
					return dic_PVP_TierRewardInfo[a_nTier].Count;
				}
			}
			else if (a_byRankType == (int)NeDailyRank.RankingType.Realm)
			{
				if (dic_Realm_TierRewardInfo.ContainsKey(a_nTier) == true)
				{
					return dic_Realm_TierRewardInfo[a_nTier].Count;
				}
			}
			return 0;
		}



	}


}
