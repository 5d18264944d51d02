/*
 * Holds achievement rows as a two-level map from kind to step to NrAchievementInfo. Rows come in
 * either through Add, for rows parsed elsewhere, or through LoadTXT, which parses the [Table]
 * section itself. Both paths drop kind 19 and keep only the first row seen for each kind and step
 * pair. Title and status strings are resolved through NTextManager while each row is read, so the
 * stored texts are whatever that manager returns at load time.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class NrAchievementInfo : ISetRow
{
    public int Kind;
    public string ConditionText = string.Empty;
    public byte Step;
    public int Param;
    public int RewardRice;
    public int RewardTree;
    public int RewardExp;
    public int RewardCash;
    public string TitleText_Type = string.Empty;
    public string TitleText_Idx = string.Empty;
    public string TitleText = string.Empty;

    public string StatusText_Type = string.Empty;
    public string StatusText_Idx = string.Empty;
    public string StatusText = string.Empty;

    public int effect_condition;

    public NrAchievementInfo() { }
    /// <summary>
    /// Columns are read strictly in file order, so inserting a column in the data file shifts every
    /// field after it; the TitleText and StatusText columns are read but then replaced by the
    /// NTextManager lookup from their type and index columns.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;
        row.GetColumn(index++, ref Kind);
        row.GetColumn(index++, ref ConditionText);
        row.GetColumn(index++, ref Step);
        row.GetColumn(index++, ref Param);
        row.GetColumn(index++, ref RewardRice);
        row.GetColumn(index++, ref RewardTree);
        row.GetColumn(index++, ref RewardExp);
        row.GetColumn(index++, ref RewardCash);

        row.GetColumn(index++, ref TitleText_Type);
        row.GetColumn(index++, ref TitleText_Idx);
        row.GetColumn(index++, ref TitleText);
        TitleText = NTextManager.Instance.GetText(TitleText_Type, TitleText_Idx, string.Empty);

        row.GetColumn(index++, ref StatusText_Type);
        row.GetColumn(index++, ref StatusText_Idx);
        row.GetColumn(index++, ref StatusText);
        StatusText = NTextManager.Instance.GetText(StatusText_Type, StatusText_Idx, string.Empty);
        
        row.GetColumn(index++, ref effect_condition);
    }
}

public class TableAchievementInfo : NrTSingleton<TableAchievementInfo>, ITable
{
    /// <summary>
    /// The outer key is Kind and the inner key is Step; an inner map is created the first time a
    /// kind appears.
    /// </summary>
    private Dictionary<int, Dictionary<byte, NrAchievementInfo>> achievementInfoList = new Dictionary<int, Dictionary<byte, NrAchievementInfo>>();


    TableAchievementInfo() 
    { 
    }

    public bool Initialize() 
    {
        return true; 
    }

    public void Clear()
    {
        achievementInfoList.Clear();
    }

    /// <summary>
    /// Anything that is not an NrAchievementInfo is logged as an error and dropped.
    /// </summary>
    public void Add(ValtaNix.ISetRow isr)
    {
        NrAchievementInfo achievementInfo = isr as NrAchievementInfo;
        if (achievementInfo != null && achievementInfo.Kind == 19)  //캐쉬아이템,20레벨 달성 - 해당 업적은 클라이언트에서만 내부적으로 수행 합니다
            return;
        
        if (achievementInfo != null)
            AddAchievementInfo(achievementInfo);
        else
            Debug.LogError("NrAchievementInfo cast error!");
    }

    /// <summary>
    /// A repeated kind and step keeps the first row; later ones are ignored without notice.
    /// </summary>
    void AddAchievementInfo(NrAchievementInfo info)
    {
        if(!this.achievementInfoList.ContainsKey(info.Kind))
        {
            Dictionary<byte, NrAchievementInfo> achievementInfo = new Dictionary<byte, NrAchievementInfo>();

            this.achievementInfoList.Add(info.Kind, achievementInfo);
        }

        if (!this.achievementInfoList[info.Kind].ContainsKey(info.Step))
            this.achievementInfoList[info.Kind].Add(info.Step, info);
    }

    void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrAchievementInfo info = new NrAchievementInfo();
            info.SetData(row);

            // Rows with Kind 19 are never stored in the table, as in Add.
            if (info.Kind == 19)    //캐쉬아이템,20레벨 달성 - 해당 업적은 클라이언트에서만 내부적으로 수행 합니다
                continue;

            if (!this.achievementInfoList.ContainsKey(info.Kind))
            {
                Dictionary<byte, NrAchievementInfo> achievementInfo = new Dictionary<byte, NrAchievementInfo>();
            
                this.achievementInfoList.Add(info.Kind, achievementInfo);
            }

            if (!this.achievementInfoList[info.Kind].ContainsKey(info.Step))
                this.achievementInfoList[info.Kind].Add(info.Step, info);
            // Counts every row that is not kind 19, so duplicate rows raise the logged count even
            // though they add nothing.
            count++;
        }
        NDebug.Log("achievement Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader NDataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }
    }

    /// <summary>
    /// Returns the table's own inner map for a kind, not a copy, or null for an unknown kind;
    /// changes made to it change the table.
    /// </summary>
    public Dictionary<byte, NrAchievementInfo> Get(int kind)
    {
        if (!this.achievementInfoList.ContainsKey(kind))
        {
            return null;
        }

        return this.achievementInfoList[kind];
    }

    public Dictionary<int, Dictionary<byte, NrAchievementInfo>> GetList()
    {
        return this.achievementInfoList;
    }

    /// <summary>
    /// Returns null when either the kind or the step is missing. Example: Get(3, 2) finds the inner
    /// map for kind 3 and then its entry for step 2.
    /// </summary>
    public NrAchievementInfo Get(int kind, byte step)
    {
        if (!this.achievementInfoList.ContainsKey(kind))
        {
            return null;
        }

        if (!achievementInfoList[kind].ContainsKey(step))
        {
            return null;
        }

        return this.achievementInfoList[kind][step];
    }
}
