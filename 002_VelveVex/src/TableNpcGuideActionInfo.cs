/*
 * Loads NPC guide actions and groups them into lists by Kind, keeping file order within each kind.
 * Add and LoadTXT both append to the same lists: Add goes through AddNpcGuideAction, and
 * CommonParse uses an inline copy of it. GetActionList returns the whole sequence for a kind, and
 * GetAction returns one step of it.
 */
using UnityEngine;
using System.Collections.Generic;

using ValtaNix;


public class NrNpcGuideAction : ISetRow
{
    public int Kind;
    public string EventName = string.Empty;
    public string TextGroup = string.Empty;
    public string TextKey = string.Empty;    
    public int BuildingKind;
    public string UIName = string.Empty;
    public string CtrlName = string.Empty;
    public int IsEnablePickBuilding;
    public int IsEnablePickGround;

    public NrNpcGuideAction()
    { }

    /// <summary>
    /// Columns are read by fixed positions 0 to 8, and no column is skipped.
    /// </summary>
    public void SetData(NDataReader.Row row)
    {        
        row.GetColumn(0, ref Kind);
        row.GetColumn(1, ref EventName);
        row.GetColumn(2, ref TextGroup);
        row.GetColumn(3, ref TextKey);
        row.GetColumn(4, ref BuildingKind);
        row.GetColumn(5, ref UIName);        
        row.GetColumn(6, ref CtrlName);
        row.GetColumn(7, ref IsEnablePickBuilding);
        row.GetColumn(8, ref IsEnablePickGround);
    }
}

public class TableNpcGuideAction : NrTSingleton<TableNpcGuideAction>, ITable
{
    private Dictionary<int, List<NrNpcGuideAction>> npcGuideActionList = new Dictionary<int, List<NrNpcGuideAction>>();

    TableNpcGuideAction()
    { }

    public bool Initialize()
    {
        return true;
    }
    
    public void Clear()
    {
        npcGuideActionList.Clear();
    }

    public void Add(ISetRow isr)
    {
		NrNpcGuideAction info = isr as NrNpcGuideAction;
		if (null != info)
        {
			AddNpcGuideAction(info);            
        }
        else
            UnityEngine.Debug.LogError("NrNpcGuideAction cast error!");
    }
    
	/// <summary>
	/// Creates the list on the first row of a kind and then appends to it. Repeated kinds therefore
	/// accumulate rather than replace earlier rows.
	/// </summary>
	private void AddNpcGuideAction(NrNpcGuideAction info)
    {
		if (!npcGuideActionList.ContainsKey(info.Kind))
		{
			List<NrNpcGuideAction> value = new List<NrNpcGuideAction>();
			npcGuideActionList.Add(info.Kind, value);
		}
		npcGuideActionList[info.Kind].Add(info);
    }

	private void CommonParse(NDataReader dr)
	{
		if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
			return;
		
		int count = 0;
		
		foreach (NDataReader.Row r in dr)
		{
			NrNpcGuideAction newInfo = new NrNpcGuideAction();
			newInfo.SetData(r);

			// This is the same grouping as AddNpcGuideAction, so a change to one must be copied to
			// the other.
			if (!npcGuideActionList.ContainsKey(newInfo.Kind))
			{
				List<NrNpcGuideAction> value = new List<NrNpcGuideAction>();
				npcGuideActionList.Add(newInfo.Kind, value);
			}
			npcGuideActionList[newInfo.Kind].Add(newInfo);

				++count;
		}
		
		NDebug.Log("NpcGuideAction Count = {0}", count);
	}

    public void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))
            CommonParse(nd);
    }
    
	/// <summary>
	/// The returned list is the stored one, so changes made by the caller alter the table. Returns
	/// null for an unknown kind.
	/// </summary>
	public List<NrNpcGuideAction> GetActionList(int kind)
    {		
		if (npcGuideActionList.ContainsKey(kind))
			return npcGuideActionList[kind];
		return null;
    }

	/// <summary>
	/// Returns null for an unknown kind, an empty list or an index past the end. Example: a kind
	/// with 3 actions returns null for index 3. A negative index is not checked and makes the list
	/// indexer throw.
	/// </summary>
	public NrNpcGuideAction GetAction(int kind, int index)
	{
		if (!npcGuideActionList.ContainsKey(kind))		
			return null;

		if (npcGuideActionList[kind].Count <= 0)
			return null;

		if (index >= npcGuideActionList[kind].Count)
			return null;

		return npcGuideActionList[kind][index];
	}
}
