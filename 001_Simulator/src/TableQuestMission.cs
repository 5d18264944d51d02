/*
 * Maps a quest text key to its two mission strings and portrait name; rows are added through Add
 * and read with Get.
 */
using System.Collections.Generic;
using UnityEngine;

public class NrQuestMissionInfo : ValtaNix.ISetRow
{
	public string TextKey = string.Empty;
	public string Mission1 = string.Empty;
	public string Mission2 = string.Empty;
	public string QuestPortrait = string.Empty;

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;

		row.GetColumn(iCol++, out TextKey);
		row.GetColumn(iCol++, out Mission1);
		row.GetColumn(iCol++, out Mission2);
		row.GetColumn(iCol++, out QuestPortrait);
	}
}

public class TableQuestMission : NrTSingleton<TableQuestMission>, ValtaNix.ITable
{
	public Dictionary<string, NrQuestMissionInfo> MissionInfolList = new Dictionary<string, NrQuestMissionInfo>();

	TableQuestMission()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		MissionInfolList.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrQuestMissionInfo info = isr as NrQuestMissionInfo;
		if (info != null)
		{
			// Dictionary.Add throws ArgumentException if two rows share a TextKey, so each key
			// must be unique in the data.
			MissionInfolList.Add(info.TextKey, info);
		}
		else
		{
			Debug.LogError("NrPvPLevelUp cast error!");
		}
	}

	public NrQuestMissionInfo Get(string val)
	{
		// A key with no row gives null rather than an exception.
		if (MissionInfolList.ContainsKey(val))
		{
			return MissionInfolList[val];
		}

		return null;
	}
}
