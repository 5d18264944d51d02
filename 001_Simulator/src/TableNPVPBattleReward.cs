/*
 * Stores PvP battle reward rows under a text key built from map kind, reward type and battle type.
 * Each row fills an NrTablePvpBattleReward in column order, and AddBattleReward joins the three
 * numbers with dots to make its key. Get finds a row again either by building the same key from
 * the three numbers or by taking a prebuilt key. GetCount reads the battle type back out of the
 * keys.
 */
using System;
using System.Collections.Generic;

public class NrTablePvpBattleReward : ValtaNix.ISetRow
{
	public string explain = string.Empty;
	public string reward_lang_type = string.Empty;
	public int mapkind;
	public int reward_type;
	public int battle_type;
	public int reward_lang_id;
	public int reward_value;
	public int reward_value_type;
	public int reward_cash;
	public int reward_exploit;

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;
		row.GetColumn(iCol++, out mapkind);
		row.GetColumn(iCol++, out reward_type);
		row.GetColumn(iCol++, out battle_type);
		row.GetColumn(iCol++, out explain);			//설명
		row.GetColumn(iCol++, out reward_lang_type);	//보상 개발문자열 타입
		row.GetColumn(iCol++, out reward_lang_id);		//보상 개발문자열 인덱스
		row.GetColumn(iCol++, out reward_value);		//보상 값
		row.GetColumn(iCol++, out reward_value_type);	//보상 값 타입
		row.GetColumn(iCol++, out reward_cash);		//캐쉬
		row.GetColumn(iCol++, out reward_exploit);	//무훈
	}
}

public class TablePvpBattleReward : NrTSingleton<TablePvpBattleReward>, ValtaNix.ITable
{
	public Dictionary<string, NrTablePvpBattleReward> dic_PVPBattleReward_info = new Dictionary<string, NrTablePvpBattleReward>();

	TablePvpBattleReward( ) { }

	public bool Initialize( )
	{
		return true;
	}


	public void Clear( )
	{
		dic_PVPBattleReward_info.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrTablePvpBattleReward info = isr as NrTablePvpBattleReward;
		if (info != null)
		{
			AddBattleReward(info);
		}
		else MPLOG.LogError("NrTablePvpCpuControl cast error!");
	}

	private void AddBattleReward(NrTablePvpBattleReward info)
	{
		// For mapkind 3, reward_type 1 and battle_type 2 the key is "3.1.2"; Get(3, 1, 2) must
		// format its key the same way to match.
		string strKey = string.Format("{0}.{1}.{2}", info.mapkind, info.reward_type, info.battle_type);

		if (!dic_PVPBattleReward_info.ContainsKey(strKey))
		{
			dic_PVPBattleReward_info.Add(strKey, info);
        }
        else
        {
            // A later row with the same three numbers replaces the earlier one.
            dic_PVPBattleReward_info[strKey] = info;
        }
	}

    public NrTablePvpBattleReward Get(int mapkind, int reward_type, int battle_type)
    {
        string strEFT = string.Format("{0}.{1}.{2}", mapkind, reward_type, battle_type);

        if (!dic_PVPBattleReward_info.ContainsKey(strEFT))
            return null;

        return dic_PVPBattleReward_info[strEFT];
    }

    /// <summary>
    /// Takes a key already in map.reward.battle form, such as one from GetKeyList.
    /// </summary>
    public NrTablePvpBattleReward Get(string reward_key)
    {
        if (!dic_PVPBattleReward_info.ContainsKey(reward_key))
            return null;

        return dic_PVPBattleReward_info[reward_key];
    }

	public Dictionary<string, NrTablePvpBattleReward>.KeyCollection GetKeyList()
	{
		// This is a live key view, so it reflects later adds and clears.
		return dic_PVPBattleReward_info.Keys;
	}

	public Dictionary<string, NrTablePvpBattleReward> GetDictionary()
	{
		return dic_PVPBattleReward_info;
	}

	public int GetCount(int a_nBattleType)
	{
		int nWinCnt = 0;

		foreach (string i in NrTSingleton<TablePvpBattleReward>.Instance.GetKeyList())
		{
			// The third dot-separated part is the battle type. With keys "3.1.2", "4.1.2" and
			// "3.2.1", GetCount(2) returns 2.
			string[] strSplitStr = i.Split('.');

			int nBattle_type = int.Parse(strSplitStr[2]);
			if (nBattle_type != a_nBattleType)
				continue;

			nWinCnt++;
		}

		return nWinCnt;
	}
}
