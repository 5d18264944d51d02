/*
 * Stores, for each building level, the coin amounts for ten percent bands from 10 to 100, and
 * GetCoinNum picks the amount for a given level and percent. Rows come through Add or through
 * LoadTXT's parse. Both go through AddCoinEffectInfo, so the first row for a level is kept.
 */
using UnityEngine;

using System.Collections.Generic;
using ValtaNix;


public class NrCoinEffectInfo : ISetRow
{
    /// <summary>
    /// Columns follow the field order: the level first, then one amount per band, from 10 up to
    /// 100.
    /// </summary>
    public int buildng_level;   //1
    public int acquire_percent_10;  //11
    public int acquire_percent_20;  //22
    public int acquire_percent_30;  //33
    public int acquire_percent_40;  //44
    public int acquire_percent_50;  //55
    public int acquire_percent_60;  //66
    public int acquire_percent_70;  //77
    public int acquire_percent_80;  //88
    public int acquire_percent_90;  //99
    public int acquire_percent_100; //1010

    public NrCoinEffectInfo() { }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;
        row.GetColumn(index++, ref this.buildng_level);
        row.GetColumn(index++, ref this.acquire_percent_10);
        row.GetColumn(index++, ref this.acquire_percent_20);
        row.GetColumn(index++, ref this.acquire_percent_30);
        row.GetColumn(index++, ref this.acquire_percent_40);
        row.GetColumn(index++, ref this.acquire_percent_50);
        row.GetColumn(index++, ref this.acquire_percent_60);
        row.GetColumn(index++, ref this.acquire_percent_70);
        row.GetColumn(index++, ref this.acquire_percent_80);
        row.GetColumn(index++, ref this.acquire_percent_90);
        row.GetColumn(index++, ref this.acquire_percent_100);
    }

}

public class TableCoinEffect : NrTSingleton<TableCoinEffect>, ITable
{

    /// <summary>
    /// Private map from building level to its row; GetCoinNum is the only reader.
    /// </summary>
    Dictionary<int, NrCoinEffectInfo> coin_effect_table = new Dictionary<int, NrCoinEffectInfo>();

    TableCoinEffect() { }

    public void Clear()
    {
        this.coin_effect_table.Clear();
    }

    public void Add(ValtaNix.ISetRow isr)
    {
        NrCoinEffectInfo info = isr as NrCoinEffectInfo;
        // Anything that is not an NrCoinEffectInfo is logged and dropped.
        if (info != null)
        {
            AddCoinEffectInfo(info);
        }
        else
        {
            Debug.LogError("NrCoinEffectInfo cast error!");
        }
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
            NrCoinEffectInfo info = new NrCoinEffectInfo();
            info.SetData(row);

            AddCoinEffectInfo(info);

            count++;
        }
        // The count includes rows dropped as repeated levels.
        NDebug.Log("NrCoinEffectInfo Count = {0}", count);
    }


    public void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader NDataReader = new ValtaNix.NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }
    }

    /// <summary>
    /// Public entry shared by Add and CommonParse; a level that is already present is ignored, so a
    /// repeated level keeps its first row.
    /// </summary>
    public void AddCoinEffectInfo(NrCoinEffectInfo info)
    {
        if (!this.coin_effect_table.ContainsKey(info.buildng_level))
        {
            this.coin_effect_table.Add(info.buildng_level, info);

        }

    }

    /// <summary>
    /// Maps percent to the band whose upper bound is the smallest one not below it. For example, 35
    /// falls in 30 to 40 and returns acquire_percent_40, exactly 40 also returns
    /// acquire_percent_40, and 41 returns acquire_percent_50.
    /// </summary>
    public int GetCoinNum(int level, int percent)
    {
        int tCost = 0;

        // An unknown level returns 0 without checking percent.
        if (!coin_effect_table.ContainsKey(level))
        {
            return tCost;
        }

        // Zero and negative percents land in the first band, so they return acquire_percent_10.
        if (percent <= 10)
        {
            tCost = coin_effect_table[level].acquire_percent_10;
        }

        else
            if (percent > 10 && percent <= 20)
        {
            tCost = coin_effect_table[level].acquire_percent_20;
        }
        else
            if (percent > 20 && percent <= 30)
        {
            tCost = coin_effect_table[level].acquire_percent_30;
        }
        else
            if (percent > 30 && percent <= 40)
        {
            tCost = coin_effect_table[level].acquire_percent_40;
        }
        else
            if (percent > 40 && percent <= 50)
        {
            tCost = coin_effect_table[level].acquire_percent_50;
        }
        else
            if (percent > 50 && percent <= 60)
        {
            tCost = coin_effect_table[level].acquire_percent_60;
        }
        else
            if (percent > 60 && percent <= 70)
        {
            tCost = coin_effect_table[level].acquire_percent_70;
        }
        else
            if (percent > 70 && percent <= 80)
        {
            tCost = coin_effect_table[level].acquire_percent_80;
        }
        else
            if (percent > 80 && percent <= 90)
        {
            tCost = coin_effect_table[level].acquire_percent_90;
        }
        else
            if (percent > 90 && percent <= 100)
        {
            tCost = coin_effect_table[level].acquire_percent_100;
        }

        // A percent above 100 matches no band, so the result is 0, as for an unknown level.
        return tCost;
    }



}
