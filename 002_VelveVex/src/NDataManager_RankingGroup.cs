/*
 * Loads and serves ranking group rows keyed by group kind. Rows come in either through Add from an
 * outside loader or through LoadTXT, which fills a reader from a text file and lets CommonParse
 * walk its [Table] section. Lookups return null for an unknown group kind. The icon getter
 * replaces that null with a fixed fallback sprite name.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrRankingGroupInfo : ISetRow
{
	public int groupkind;
	public int tier;
	public int bonus_rice;
	public int bonus_tree ;
	public int reward_cash_1st ;
	public int reward_cash_2nd ;
	public int reward_cash_3rd ;
	public string SPRITENAME;
	public int minscore;
	public int maxscore;
	public int step;
	public string text_type;
	public string text_key;
	public int	tier_text_key;


	public NrRankingGroupInfo(){}

	public void SetData(NDataReader.Row row)
	{
		// Columns are read in field order through a running offset. The bare increment after step
		// skips column 11, so text_type comes from column 12 and tier_text_key from column 14.
		int noffset = 0;
		row.GetColumn( noffset++, ref groupkind);
		row.GetColumn( noffset++, ref tier);	
		row.GetColumn( noffset++, ref bonus_rice);	
		row.GetColumn( noffset++, ref bonus_tree);
		row.GetColumn( noffset++, ref reward_cash_1st);
		row.GetColumn( noffset++, ref reward_cash_2nd);
		row.GetColumn( noffset++, ref reward_cash_3rd);
		row.GetColumn( noffset++, ref SPRITENAME);
		row.GetColumn( noffset++, ref minscore);
		row.GetColumn( noffset++, ref maxscore);
		row.GetColumn( noffset++, ref step);
		noffset++;
		row.GetColumn( noffset++, ref text_type);
		row.GetColumn( noffset++, ref text_key);
		row.GetColumn( noffset++, ref tier_text_key);

	}
}

public class TableRankingGroupInfo : NrTSingleton<TableRankingGroupInfo> , ITable
{
	Dictionary<int, NrRankingGroupInfo> rankinggroupinfos = new Dictionary<int, NrRankingGroupInfo>();

	TableRankingGroupInfo(){}

	public bool Initialize()
	{
		return true;
	}
	
	public void Clear()
	{
		rankinggroupinfos.Clear();
	}
	
	public void Add(ISetRow isr)
	{
		if(isr is NrRankingGroupInfo)
		{
			NrRankingGroupInfo rankingginfo = (NrRankingGroupInfo)isr;
			// Dictionary.Add throws ArgumentException when the group kind is already stored, so
			// duplicate group kinds stop the load instead of being skipped.
			rankinggroupinfos.Add(rankingginfo.groupkind, rankingginfo);
		}
		else
		{
			Debug.LogError("NrRankingGroupInfo cast error!" );
		}
	}
	
	
	void CommonParse(NDataReader dr)
	{
		// Without a [Table] section, nothing is loaded and no count is logged.
		if(!dr.BeginSection("[Table]"))
		{
			return;
		}
		
		int iCnt = 0;
		foreach (NDataReader.Row row in dr)
		{
			NrRankingGroupInfo rankingginfo = new NrRankingGroupInfo();
			rankingginfo.SetData(row);
			++iCnt;
			rankinggroupinfos.Add(rankingginfo.groupkind, rankingginfo);
		}
		
		NDebug.Log("rankinggruopinfo Count = {0}", iCnt);
	}
	
	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if(MonoPatch.Helper_TxtToGameData(filepath, ref dr))
		{
			CommonParse(dr);
		}
	}
	
	public NrRankingGroupInfo Get(int rankinggroupkind)
	{
		
		if (!rankinggroupinfos.ContainsKey(rankinggroupkind))
		{
			return null;
		}
		return rankinggroupinfos[rankinggroupkind];
	}



	/// <summary>
	/// Reads the row through the singleton instance rather than through this object, and returns a
	/// fixed sprite name when the group kind is unknown.
	/// </summary>
	public string get_rankingIcon( int rankinggroupkind)
	{
		NrRankingGroupInfo rankingginfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get( rankinggroupkind);
		if (null == rankingginfo )
		{
			return "icon_score8";
		}
		return rankingginfo.SPRITENAME;
	}

}
