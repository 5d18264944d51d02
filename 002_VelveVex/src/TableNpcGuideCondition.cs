/*
 * Loads NPC guide conditions, one entry per Kind. Each entry holds a list of condition strings, a
 * sort order and a cool time. SetData removes spaces from column 1 and splits it on '|'. The table
 * keeps the first row for each kind, whether it came from Add or LoadTXT.
 */
using UnityEngine;
using System.Collections.Generic;

using ValtaNix;


public class NrNpcGuideCondition : ISetRow
{
	public int Kind;
    /// <summary>
    /// SetData appends to this list, which is created with the object, so calling SetData twice on
    /// one object duplicates the entries.
    /// </summary>
    public List<string> Conditions = new List<string>();
    public int SortOrder;
	public long CoolTime;

	public NrNpcGuideCondition()
	{ }

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref Kind);

        string JoinCondition = string.Empty;
        row.GetColumn(1, ref JoinCondition);
        // Example: "A | B||C" becomes "A|B||C" and splits into A, B, an empty part and C. The
        // empty part is skipped, leaving A, B and C.
        string StripJoinCondition = JoinCondition.Replace(" ", string.Empty);

        var arConditon = StripJoinCondition.Split('|');

        if (!string.IsNullOrEmpty(StripJoinCondition))
        {                            
            foreach (string kind in arConditon)
            {
                if (string.IsNullOrEmpty(kind))
                    continue;
                Conditions.Add(kind);
            }
        }
        else
        {
            // An empty column still adds one empty string, so Conditions is never empty after
            // SetData.
            Conditions.Add(StripJoinCondition);
        }				
		
		row.GetColumn(2, ref SortOrder);
		// Column 3 is skipped, so the cool time comes from column 4.
		row.GetColumn(4, ref CoolTime);
	}
}

public class TableNpcGuideCondition : NrTSingleton<TableNpcGuideCondition> , ITable
{
	private Dictionary<int, NrNpcGuideCondition> npcGuideConditionList = new Dictionary<int, NrNpcGuideCondition>();

	TableNpcGuideCondition()
	{ }


	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		npcGuideConditionList.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrNpcGuideCondition info = isr as NrNpcGuideCondition;
		if (null != info)
		{
			AddNpcGuideCondition(info);
		}
		else
			UnityEngine.Debug.LogError("NrNpcGuideCondition cast error!");
	}

	private void AddNpcGuideCondition(NrNpcGuideCondition info)
	{
		if (!npcGuideConditionList.ContainsKey(info.Kind))
		{
			npcGuideConditionList.Add(info.Kind, info);
		}
	}


	private void CommonParse(NDataReader dr)
	{
		if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
			return;
		
		int count = 0;
		
		foreach (NDataReader.Row r in dr)
		{
			NrNpcGuideCondition newInfo = new NrNpcGuideCondition();
			newInfo.SetData(r);

			if (!npcGuideConditionList.ContainsKey(newInfo.Kind))
			{
				npcGuideConditionList.Add(newInfo.Kind, newInfo);
			}
			
			++count;
		}
		
		NDebug.Log("NpcGuideCondition Count = {0}", count);
	}
	
	public void LoadTXT(string filepath)
	{
		NDataReader nd = new NDataReader();
		
		if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
			CommonParse(nd);
	}

	/// <summary>
	/// Returns the stored list itself, or null for an unknown kind.
	/// </summary>
	public List<string> GetConditions(int kind)
	{
		if(npcGuideConditionList.ContainsKey(kind))
		{
			return npcGuideConditionList[kind].Conditions;
		}
		return null;
	}	

    public Dictionary<int, NrNpcGuideCondition>.KeyCollection GetKeys()
    {
        return npcGuideConditionList.Keys;
    }

	public NrNpcGuideCondition GetInfo(int kind)
	{
		if(npcGuideConditionList.ContainsKey(kind))
		{
			return npcGuideConditionList[kind];
		}
		return null;
	}

	/// <summary>
	/// Returns 0 for an unknown kind, which is indistinguishable from a stored cool time of 0.
	/// </summary>
	public long GetCoolTime(int kind)
	{
		if(npcGuideConditionList.ContainsKey(kind))
		{
			return npcGuideConditionList[kind].CoolTime;
		}
		return 0;
	}
}
