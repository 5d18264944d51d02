/*
 * Tracks PVP map achievement progress for the local user. Per map and battle type it keeps the
 * server's play and win counts, per map, reward type and battle type it keeps whether the reward
 * was marked complete, and per map it keeps a viewed flag. Achievement completion is not stored
 * but worked out on demand by comparing the stored counts with thresholds in the PVP battle reward
 * table, whose string keys use the same dot-joined "map.reward.battle" form. View flags need
 * Set_MapView_Data to seed the map list before Set_View_Complete or Compare_View_Complete can mark
 * anything.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using GameMessage;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;

public class PVP_NormalMapAchieveManager : NrTSingleton<PVP_NormalMapAchieveManager>
{
    /// <summary>
    /// Keyed "mapKind.battleType", e.g. map 5 with battle type 2 gives "5.2"; a later entry for the
    /// same key replaces the earlier one.
    /// </summary>
    Dictionary<string, PVP_MAP_ACHIEVE_INFO> dic_AchieveData = new Dictionary<string, PVP_MAP_ACHIEVE_INFO>();
    /// <summary>
    /// Keyed "mapKind.rewardType.battleType", e.g. "5.1.2", and emptied only by
    /// Clear_NormalReward_Data.
    /// </summary>
    Dictionary<string, bool> dic_NormalRewardData = new Dictionary<string, bool>();
    /// <summary>
    /// Maps map kind to a viewed flag; only maps added through Add_UsemapView_Data exist here.
    /// </summary>
    Dictionary<int, bool> dic_MapViewData = new Dictionary<int, bool>();

    public enum E_COUNT_TYPE
    { 
        E_PLAY_COUNT = 0,
        E_WIN_COUNT = 1,
    }

    private PVP_NormalMapAchieveManager()
    {

    }
    public bool Initialize()
    {
        return true;
    }

    public void Clear_NormalReward_Data()
    {
        dic_NormalRewardData.Clear();
    }

    public void Set_NormalReward_Data(int a_nMapKind, byte a_byRewardType, byte a_byBattleType, byte a_byIsComplete)
    {
        // Only a byte value of exactly 1 counts as complete; 0, 2 or any other value stores false.
        bool IsComplete = (a_byIsComplete == (byte)1 ? true : false);

        string strKey = string.Format("{0}.{1}.{2}", a_nMapKind, a_byRewardType, a_byBattleType);

        if (dic_NormalRewardData.ContainsKey(strKey))
        {
            dic_NormalRewardData[strKey] = IsComplete;
        }
        else 
        {
            dic_NormalRewardData.Add(strKey, IsComplete);
        }
    }

    public void Set_AcheiveData(PROTOCOL.COMMON.PVP_MAP_ACHIEVE_INFO data)
    {
        // Overwrites any earlier entry for the same map and battle type rather than adding the
        // counts together.
        string strKey = string.Format("{0}.{1}", data.i32MapKind, data.byBattleType);
        if (dic_AchieveData.ContainsKey(strKey))
        {
            dic_AchieveData[strKey] = data;
        }
        else
        {
            dic_AchieveData.Add(strKey, data);
        }

        // The counts are also handed to the CUser singleton, so both hold the same play and win
        // numbers for the map.
        CUser kMyInfo = NrTSingleton<CUser>.Instance;
        kMyInfo.SetMapPlayData(data.i32MapKind, data.i32PlayCount, data.i32WinCount);
    }

    /// <summary>
    /// 해당옵션별 달성 개수(0~3)
    /// </summary>
    public int Get_AchieveCount(int a_nMapKind, int a_nBattleType)
    {
        int nAchieveCnt = 0;

        // Reward types 0, 1 and 2 are checked, matching the upper bound in Is_Complete_Achieve, so
        // the result is 0 to 3.
        for (int i = 0; i < 3; i++)
        {
            if (Is_Complete_Achieve(a_nMapKind, i, a_nBattleType))
            {
                nAchieveCnt++;
            }
        }

        return nAchieveCnt;
    }

    public bool Is_Complete_Achieve(int a_nMapKind, int a_nRewardType, int a_nBattleType)
    {
        string strAchieve = string.Format("{0}.{1}", a_nMapKind, a_nBattleType);

        // With no counts received for this map and battle type nothing is complete, whatever the
        // table threshold.
        if (!dic_AchieveData.ContainsKey(strAchieve))
            return false;
        
        if (3 <= a_nRewardType)
            return false;

        string strKey = string.Format("{0}.{1}.{2}", a_nMapKind, a_nRewardType, a_nBattleType);

        // The table key has the same three-part form as dic_NormalRewardData; a missing row means
        // no such reward exists for the map.
        NrTablePvpBattleReward kData = NrTSingleton<TablePvpBattleReward>.Instance.Get(strKey);

        if (null == kData)
            return false;

        // reward_value_type picks the counter: 1 reads wins, any other value reads plays. Example:
        // 3 wins against reward_value 5 returns false, 5 or more returns true.
        int nValue = Get_RewardValue(strAchieve, (E_COUNT_TYPE)kData.reward_value_type);

        if (nValue < kData.reward_value)
            return false;

        return true;
    }

    public bool Is_Complete_Reward(int a_nMapKind, int a_nRewardType, int a_nBattleType)
    {
        string strKey = string.Format("{0}.{1}.{2}", a_nMapKind, a_nRewardType, a_nBattleType);

        // Unknown keys count as not rewarded instead of throwing.
        if(!dic_NormalRewardData.ContainsKey(strKey))
            return false;

        return dic_NormalRewardData[strKey];
    }

    public int Get_CurrAchiveValue(int a_nMapKind, int a_nBattleType, int a_nValueType)
    {
        string strKey = string.Format("{0}.{1}", a_nMapKind, a_nBattleType);

        return Get_RewardValue(strKey, (E_COUNT_TYPE)a_nValueType);
    }

    int Get_RewardValue(string a_strAchieveKey, E_COUNT_TYPE e_type)
    {
        if (!dic_AchieveData.ContainsKey(a_strAchieveKey))
            return 0;

        // Anything other than E_WIN_COUNT, including out-of-range casts, falls through to the play
        // count.
        if(e_type == E_COUNT_TYPE.E_WIN_COUNT)
            return dic_AchieveData[a_strAchieveKey].i32WinCount;

        return dic_AchieveData[a_strAchieveKey].i32PlayCount;
    }

    public bool Is_Exist_Achieve_Complete()
    {
        int nCnt = 0;

        // Counts table rows that are achieved but not yet marked rewarded; true means at least one
        // exists. Each key must split into at least three integer parts or the index or
        // Int32.Parse throws.
        foreach (KeyValuePair<string, NrTablePvpBattleReward> item in (NrTSingleton<TablePvpBattleReward>.Instance.GetDictionary()))
        {
            String[] arrKey = item.Key.Split('.');

            int nMapKind = Int32.Parse(arrKey[0]);
            int nBattleType = Int32.Parse(arrKey[2]);

            // Only battle type 2 rows are considered.
            if (2 != nBattleType)
                continue;

            NrPvpMapInfo kData = NrTSingleton<TablePvpMapInfo>.Instance.Get(nMapKind);

            // Rows whose map is absent from the map info table are logged and skipped.
            if (null == kData)
            {
                NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", nMapKind);
                continue;
            }

            // The row's own reward_type and battle_type fields are used here, not the parsed key
            // parts.
            if (Is_Complete_Achieve(nMapKind, item.Value.reward_type, item.Value.battle_type) == false)
                continue;

            if (Is_Complete_Reward(nMapKind, item.Value.reward_type, item.Value.battle_type))
                continue;

            nCnt++;
        }

        NDebug.Log("complete Usemap count : {0}", nCnt);
        if (nCnt > 0)
            return true;

        return false;
    }

    public void Compare_View_Complete()
    {
        foreach (KeyValuePair<string, PVP_MAP_ACHIEVE_INFO> item in (dic_AchieveData))
        {
            String[] arrKey = item.Key.Split('.');
            
            int nMapKind = Int32.Parse(arrKey[0]);
            // Achieve keys have two parts, so the battle type sits at index 1 here, whereas table
            // keys hold it at index 2.
            int nBattleType = Int32.Parse(arrKey[1]);

            if (2 != nBattleType)
                continue;

            // Maps not seeded by Set_MapView_Data are silently ignored by Set_View_Complete.
            Set_View_Complete(nMapKind, item.Value.i32PlayCount);
        }
    }

    public bool Is_Complete_View(int a_nMapKind)
    {
        if (!dic_MapViewData.ContainsKey(a_nMapKind))
        {
            // Unknown maps return false just like unviewed ones, only adding a warning.
            NDebug.LogWarning("Not found key");
            return false;
        }
        
        return dic_MapViewData[a_nMapKind];
    }

    public void Set_MapView_Data()
    {
        // Seeds a false flag for every map with a battle type 2 reward row; maps already present
        // keep their current flag.
        foreach (string keyItem in NrTSingleton<TablePvpBattleReward>.Instance.GetKeyList())
        {
            String[] arrKey = keyItem.Split('.');

            int nMapKind = Int32.Parse(arrKey[0]);
            int nBattleType = Int32.Parse(arrKey[2]);

            if (2 != nBattleType)
                continue;
            
            Add_UsemapView_Data(nMapKind);
        }

        NDebug.Log("SetUsemapView_Data");
    }

    private void Add_UsemapView_Data(int a_nMapKind)
    {
        if (dic_MapViewData.ContainsKey(a_nMapKind))
            return;

        dic_MapViewData.Add(a_nMapKind, false);
    }

    public void Set_View_Complete(int a_nMapKind, int a_nPlayCount)
    {
        if (!dic_MapViewData.ContainsKey(a_nMapKind))
            return;

        // Any play count above zero marks the map viewed; zero or below resets it to false.
        bool bIsComplete = (a_nPlayCount > 0 ? true : false);
        dic_MapViewData[a_nMapKind] = bIsComplete;    
    }

}
