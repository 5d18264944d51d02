/*
 * Maps VIP levels to the experience each one needs. Rows come from Add or from the "[Table]"
 * section of a text file, keyed by level, with the first row per level kept. Lookups turn an
 * experience total into the highest level whose requirement it meets.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;
using ValtaNix;

public class NrVipExp : ISetRow
{
    public int VIP_LEVEL = 0; // VIP 레벨
    public int NEED_EXP = 0; // VIP 레벨 상승에 필요한 경험치

    public NrVipExp()
    {
    }

    /////////////////////////////////////////////////////////////////////////////////////
    public void SetData(NDataReader.Row row)
    {
        int column = 0;
        row.GetColumn(column++, ref VIP_LEVEL);
        row.GetColumn(column++, ref NEED_EXP);
    }  
}

public class TableVipExp : NrTSingleton<TableVipExp>, ITable
{
    public SortedDictionary<int, NrVipExp> _mapVipExp = new SortedDictionary<int, NrVipExp>();

    private TableVipExp() { }
    
    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        _mapVipExp.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrVipExp vipExp = isr as NrVipExp;
        if (null == vipExp)
            Debug.LogError("NrVipExp cast error!");
        else
            AddVipExp(vipExp);
    }

    void AddVipExp(NrVipExp vipExp)
    {
        // A duplicate level keeps the row loaded first.
        if (_mapVipExp.ContainsKey(vipExp.VIP_LEVEL) == false)
            _mapVipExp.Add(vipExp.VIP_LEVEL, vipExp);
    }

    void CommonParse(NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrVipExp vipExp = new NrVipExp();
            vipExp.SetData(row);

            if (_mapVipExp.ContainsKey(vipExp.VIP_LEVEL) == false)
                _mapVipExp.Add(vipExp.VIP_LEVEL, vipExp);

            ++count;
        }

        NDebug.Log("vipexp Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        if(MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    public NrVipExp GetInfo(int exp)
    {
        int level = -1;
        // Scans every row instead of stopping at the first miss, taking the highest level whose
        // NEED_EXP is at most exp; with levels 1, 2, 3 needing 0, 100, 300, exp 250 gives level 2.
        foreach(NrVipExp v in _mapVipExp.Values)
        {
            if (v == null)
                continue;
            if (v.NEED_EXP <= exp && level < v.VIP_LEVEL)
                level = v.VIP_LEVEL;
        }

        // When no row qualifies, level stays -1, so null comes back unless a row is keyed -1.
        if(false == _mapVipExp.ContainsKey(level))
            return null;

        return _mapVipExp[level];
    }

    public NrVipExp GetInfoByLevel(int vipLevel)
    {
        if (false == _mapVipExp.ContainsKey(vipLevel))
            return null;

        return _mapVipExp[vipLevel];
    }

    /// <summary>
    /// Same scan as GetInfo, but returns 0 instead of null when no level qualifies.
    /// </summary>
    public int GetVipLevel(int exp)
    {
        int level = -1;
        foreach (NrVipExp v in _mapVipExp.Values)
        {
            if (v == null)
                continue;
            if (v.NEED_EXP <= exp && level < v.VIP_LEVEL)
                level = v.VIP_LEVEL;
        }

        if (!_mapVipExp.ContainsKey(level))
            return 0;

        return level;
    }

    public int GetVipMaxLevel()
    {
        // Number of loaded levels, not the largest level key; the two match only when levels run
        // 1, 2, 3 and so on without gaps.
        return _mapVipExp.Count;
    }
}
