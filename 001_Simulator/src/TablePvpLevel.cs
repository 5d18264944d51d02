/*
 * Maps PvP levels to the total-experience row for that level. Rows are added through Add and read
 * with Get, which returns null for unknown levels.
 */
using System.Collections.Generic;
using UnityEngine;

public class NrPvPLevelUp : ValtaNix.ISetRow
{
	public string Exp_type = string.Empty;
	public int Level;
	public int Total_Exp;

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;
		
		row.GetColumn(iCol++, out Exp_type);
		row.GetColumn(iCol++, out Level);
		row.GetColumn(iCol++, out Total_Exp);

	}
}

public class TablePvPLevelUp : NrTSingleton<TablePvPLevelUp>, ValtaNix.ITable
{
	public Dictionary<int, NrPvPLevelUp> LevelUpList = new Dictionary<int, NrPvPLevelUp>();

	TablePvPLevelUp()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		LevelUpList.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrPvPLevelUp info = isr as NrPvPLevelUp;
		if (info != null)
		{
			// Only Level is the key, so Exp_type plays no part: a later row for the same level,
			// whatever its Exp_type, replaces the earlier one.
			if (LevelUpList.ContainsKey(info.Level) == false)
			{
				LevelUpList.Add(info.Level, info);
			}
			else
			{
				LevelUpList[info.Level] = info;
			}
		}
		else
		{
			Debug.LogError("NrPvPLevelUp cast error!");
		}
	}

	public NrPvPLevelUp Get(int level)
	{
		if (LevelUpList.ContainsKey(level))
		{
			return LevelUpList[level];
		}

		return null;
	}
}
