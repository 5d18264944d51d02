/*
 * Holds battle box reward rows in load order and looks them up by reward type. NrBattleBoxReward
 * reads its ten fields from columns 0 to 9. TableBattleBoxReward.Add(ISetRow) casts each row and
 * appends it to m_RewardList, and Get scans that list from front to back.
 */
using ValtaNix;
using System.Collections.Generic;

public class NrBattleBoxReward : ISetRow
{
	public int REWARD_GROUP;
	public string REWARD_TYPE;
	public int TACTICS_WIN;
	public int SIEGE_WIN100;
	public int SIEGE_WIN50_99;
	public string LANG_TYPE;
	public int LANG_IDX;
	public string ATLASNAME;
	public string SPRITENAME;    
    public string EXPLAIN;
    

    public NrBattleBoxReward()
	{}

	public void SetData(NDataReader.Row row)
	{
		int i = 0;
		row.GetColumn(i++, out REWARD_GROUP);
		row.GetColumn(i++, out REWARD_TYPE);
		row.GetColumn(i++, out TACTICS_WIN);
		row.GetColumn(i++, out SIEGE_WIN100);
		row.GetColumn(i++, out SIEGE_WIN50_99);
		row.GetColumn(i++, out LANG_TYPE);
		row.GetColumn(i++, out LANG_IDX);
		row.GetColumn(i++, out ATLASNAME);
		row.GetColumn(i++, out SPRITENAME);
        row.GetColumn(i++, out EXPLAIN);
    }
}

public class TableBattleBoxReward : NrTSingleton<TableBattleBoxReward>, ITable
{
	/// <summary>
	/// The list is public and has no key, so rows with the same REWARD_TYPE are all kept, in load
	/// order.
	/// </summary>
	public List<NrBattleBoxReward> m_RewardList = new List<NrBattleBoxReward>();

	TableBattleBoxReward()
	{}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		m_RewardList.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrBattleBoxReward Info = isr as NrBattleBoxReward;

		if (null != Info)
		{
			Add(Info);
		}
		else
		{
			MPLOG.LogError("NrRankingEventReward_Ranking cast error!");

			return;
		}
	}

	private void Add(NrBattleBoxReward info)
	{
		m_RewardList.Add(info);
	}

	public NrBattleBoxReward Get(string strType)
	{
		// Returns the first row whose REWARD_TYPE equals strType by ordinal, case-sensitive
		// comparison, or null when no row matches.
		for ( int i = 0; i < m_RewardList.Count; ++i )
		{
			if(m_RewardList[i].REWARD_TYPE == strType)
			{
				return m_RewardList[i];
			}
		}

		return null;
	}
}
