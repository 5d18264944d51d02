/*
 * Maps each level to its experience threshold and derives progress toward the next level. Rows
 * arrive either through Add, which keeps the first value for a level, or through LoadTXT, whose
 * CommonParse adds directly. GetExp supplies the thresholds that NextLevelInfo compares.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ValtaNix;

public class NrLevelExpInfo : ISetRow
{
	public int level;
    public long exp;

    public NrLevelExpInfo()    {}

    public void SetData(NDataReader.Row row)
    {   
        int idx = 0;
        row.GetColumn(idx++, ref level);
        row.GetColumn(idx++, ref exp);
    }
}


public class TableLevelExpInfo : NrTSingleton<TableLevelExpInfo> , ITable
{

    public Dictionary<int, long> LevelExpTable = new Dictionary<int, long>();
		
    TableLevelExpInfo()
	{ 
	
	}
	
    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        LevelExpTable.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrLevelExpInfo stage = isr as NrLevelExpInfo;
        if (null != stage)
        {
			AddLevelInfo( stage.level, stage.exp );
        }
        else
            UnityEngine.Debug.LogError("NrLevelExpInfo cast error!");
    }	

	
    void AddLevelInfo( int _level, long _exp )
    {
        if (LevelExpTable.ContainsKey(_level) == false)
            LevelExpTable.Add( _level, _exp);
    }

    void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
            return;

        int count = 0;
        foreach (NDataReader.Row r in dr)
        {
			int level = 0;
			long exp = 0;
			
			r.GetColumn( 0, ref level );
			r.GetColumn( 1, ref exp );
			// Unlike AddLevelInfo, this Add throws on a repeated level. That includes a level
			// already loaded through Add.
			LevelExpTable.Add(level, exp);
			
			++count;
        }

        NDebug.Log("LevelExpInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }

    /// <summary>
    /// An unknown level logs a warning and returns 0, which callers cannot tell apart from a stored
    /// 0.
    /// </summary>
    public long GetExp(int level)
    {
        if (LevelExpTable.ContainsKey(level) == false)
        {
            NDebug.LogWarning("invalid level {0}", level);
            return 0;
        }
        else
            return LevelExpTable[level];
    }
    public void NextLevelInfo(int level, long exp, ref float levelup_rate)
    {
        long cur_level_exp = GetExp(level);
        long next_level_exp = GetExp(level + 1);
        
        // 진행률
        if( next_level_exp == 0 )
        {
            // If the next level is missing or stored as 0, the rate is 0. This is also what
            // happens at the top level.
            levelup_rate = 0;
        }
        else
        {
            // Example: level 3 at 100, level 4 at 250 and exp 175 give 75 / 150 = 0.5. The result
            // is capped at 1 but has no lower bound, so exp below the current threshold gives a
            // negative rate.
            long temp_exp = exp - cur_level_exp;
            levelup_rate = (float)temp_exp / (float)(next_level_exp - cur_level_exp);
            levelup_rate = Math.Min(levelup_rate, 1.0f);
        }
    }
}
