/*
 * Holds VIP benefit rows keyed by VIP kind. Each row has ten values indexed by VIP level minus
 * one, plus title text keys, a unit type and a display sort value. Rows come from Add or from the
 * "[Table]" section of a text file, and the first row per kind is kept. The getters turn an
 * experience total into a VIP level through TableVipExp, then read that level's value from the row
 * of a fixed kind, so both tables must be loaded first.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using BaseTable;
using DEFINE;
using ValtaNix;
using System;

public class NrVipInfo : ISetRow
{
    public int VIPKIND = 0;                               // VIP_KIND
	public byte UNIT_TYPE = 0;

    public string TITLE_LANG_TYPE = string.Empty;
    public string TITLE_LANG_IDX = string.Empty;       
    public float[] PARAM = new float[10];               // 유형에 따른 값 (신분치, vip 지원금, 자원 생산량 보너스, 수집 효율 보너스, 보호 시간 보호 제공, 건설 비용 감소, 전투 시간 증가)
	public int SORT;                                    // 정렬순서값 

    public NrVipInfo()
    {
    }

    /////////////////////////////////////////////////////////////////////////////////////
    public void SetData(NDataReader.Row row)
    {
        // Columns are read in file order: kind, one skipped column, two title keys, unit type, ten
        // PARAM values, then the sort value.
        int column = 0;
        row.GetColumn(column++, ref VIPKIND);
        column++; // code
        row.GetColumn(column++, ref TITLE_LANG_TYPE);
        row.GetColumn(column++, ref TITLE_LANG_IDX);
		row.GetColumn(column++, ref UNIT_TYPE);
        for (int i = 0; i < 10; ++i)
            row.GetColumn(column++, ref PARAM[i]);
		row.GetColumn(column++, ref SORT);
	}
}

public class TableVipInfo : NrTSingleton<TableVipInfo>, ITable
{
    public SortedDictionary<int, NrVipInfo> _mapVipInfo = new SortedDictionary<int, NrVipInfo>();
    
    private TableVipInfo() { }

    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        _mapVipInfo.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrVipInfo vipInfo = isr as NrVipInfo;
        if (null == vipInfo)
            Debug.LogError("NrVipInfo cast error!");
        else
            AddVipInfo(vipInfo);
    }

    void AddVipInfo(NrVipInfo info)
    {
        // A duplicate kind keeps the row loaded first.
        if (_mapVipInfo.ContainsKey(info.VIPKIND) == false)
            _mapVipInfo.Add(info.VIPKIND, info);
    }

    void CommonParse(NDataReader dr)
    {
        // Without a "[Table]" section nothing is loaded.
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrVipInfo vipInfo = new NrVipInfo();
            vipInfo.SetData(row);

            if (_mapVipInfo.ContainsKey(vipInfo.VIPKIND) == false)
                _mapVipInfo.Add(vipInfo.VIPKIND, vipInfo);

            ++count;
        }

        NDebug.Log("vipinfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        if(MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    /// <summary>
    /// Returns a new list ordered by SORT ascending and leaves the map untouched; List.Sort is not
    /// stable, so rows with equal SORT may come back in any order.
    /// </summary>
    public List<NrVipInfo> GetInfoList()
    {
        List<NrVipInfo> list = _mapVipInfo.Values.ToList();
        list.Sort(new Comparison<NrVipInfo>(SortVip));
        return list;
    }

    int SortVip(NrVipInfo x, NrVipInfo y)
    {
        if (x.SORT < y.SORT)
            return -1;
        else if (x.SORT == y.SORT)
            return 0;
        else
            return 1;
    }


    public NrVipInfo GetInfo(int kind)
    {
        if (false == _mapVipInfo.ContainsKey(kind))
            return null;
        return _mapVipInfo[kind];
    }    

    // vip 등급에 따른 지정된 데이터값 리턴
    public int GetGeneralExp(int exp)
    {
        // Levels outside 1 to 10 give 0, since PARAM has ten slots, and GetVipLevel's 0 for too
        // little experience falls here too; level 3 reads PARAM[2] of the kind 1 row.
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);

        if (level < 1 || level > 10)
            return 0;

        // Throws KeyNotFoundException if no row with kind 1 was loaded; the other getters depend
        // on their own kinds 2 to 11 in the same way.
        return (int)_mapVipInfo[1].PARAM[level - 1];
    }

    public int GetSupportGoldCount(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        // Values read as int or long are truncated toward zero by the cast, so 12.9 becomes 12.
        return (int)_mapVipInfo[2].PARAM[level - 1];
    }

    public float GetFarmGoldRate(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0f;

        return _mapVipInfo[3].PARAM[level - 1];
    }

    public float GetExploitRate(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0f;

        return _mapVipInfo[4].PARAM[level - 1];
    }

    public long GetProtectTime(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        return (long)_mapVipInfo[5].PARAM[level - 1];
    }

    public float GetBuildTimeRate(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0f;

        return _mapVipInfo[6].PARAM[level - 1];
    }

    public long GetBattleTime(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        return (long)_mapVipInfo[7].PARAM[level - 1];
    }

    public long GetBattleReadyTime(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        return (long)_mapVipInfo[8].PARAM[level - 1];
    }

    public int GetBattleBoxReward(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        return (int)_mapVipInfo[9].PARAM[level - 1];
    }

    public long GetGeneralUseTime(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        return (long)_mapVipInfo[10].PARAM[level - 1];
    }

    public long GetItemUseCoolTime(int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0;

        return (long)_mapVipInfo[11].PARAM[level - 1];
    }

    /// <summary>
    /// General form of the fixed-kind getters: the enum's integer value is used as the kind key,
    /// with the same level range check and the same exception if that kind is absent.
    /// </summary>
    public float GetVipData(GameDefine.eVipKind vipKind, int exp)
    {
        int level = NrTSingleton<TableVipExp>.Instance.GetVipLevel(exp);
        if (level < 1 || level > 10)
            return 0f;

        return _mapVipInfo[(int)vipKind].PARAM[level - 1];
    }
}
