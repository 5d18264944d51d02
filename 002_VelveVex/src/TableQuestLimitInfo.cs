/*
 * Holds quest limit rows keyed by their string quest_kind. The table is filled either through Add
 * or by LoadTXT, which reads the [Table] section of a text file. Both paths pass through
 * AddQuestLimitInfo, so a repeated quest kind keeps its first row and logs an error naming the
 * kind. Get returns null for an unknown kind.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class TableQuestLimitInfo : NrTSingleton<TableQuestLimitInfo>, ITable
{
	Dictionary<string, NrQuestLimitInfo> QuestLimitTable = new Dictionary<string, NrQuestLimitInfo>();
	TableQuestLimitInfo(){}

	public void Clear()
	{
		QuestLimitTable.Clear();
	}

	/// <summary>
	/// Rows of any other type are dropped after a logged error.
	/// </summary>
	public void Add(ISetRow isr)
	{
		if(isr is NrQuestLimitInfo)
		{
			NrQuestLimitInfo info = (NrQuestLimitInfo)isr;
			AddQuestLimitInfo(info);
		}
		else
		{
			Debug.LogError("NrPalaceInfo cast error!" );
		}
	}

	void CommonParse(NDataReader dr)
	{
		if(!dr.BeginSection("[Table]"))
		{
			return;
		}

		int iCnt = 0;
		// Each row is parsed into a new object before insertion, and iCnt counts rows read,
		// including duplicates that AddQuestLimitInfo rejects.
		foreach (NDataReader.Row row in dr)
		{
			NrQuestLimitInfo info = new NrQuestLimitInfo();
			info.SetData(row);

			AddQuestLimitInfo(info);
			++iCnt;
		}

		NDebug.Log("MarKetInfo Count = {0}", iCnt);
	}

	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if(MonoPatch.Helper_TxtToGameData(filepath, ref dr))
		{
			CommonParse(dr);
		}
	}

	public void AddQuestLimitInfo(NrQuestLimitInfo info)
	{
		if(!QuestLimitTable.ContainsKey(info.quest_kind))
			QuestLimitTable.Add(info.quest_kind, info);
		else
			Debug.LogError("Error!! Wrong quest_kind " + info.quest_kind);
	}

	public NrQuestLimitInfo Get(string quest_kind)
	{
		if (QuestLimitTable.ContainsKey(quest_kind))
		{
			return (NrQuestLimitInfo)QuestLimitTable[quest_kind];
		}
		
		return null;
	}
}
