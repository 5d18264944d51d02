/*
 * Stores quest triggers keyed by quest kind and then by trigger step. A quest kind must be
 * registered with its step dictionary before single steps can be added under it. Duplicate kinds
 * and duplicate steps are ignored, keeping the first entry.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class TableQuestTrigger : NrTSingleton<TableQuestTrigger> 
{
	public Dictionary<int, Dictionary<int, NrQuestTrigger>> questTriggerList = new Dictionary<int, Dictionary<int, NrQuestTrigger>>();

	#region Base Function
	
	TableQuestTrigger(){} //생성자는 싱글톤을 호출하는것을 강제 하기 때문에 오류 발생 할 수 있습니다.

	public bool Initialize()
	{
		return true;
	}

	#endregion

	/// <summary>
	/// Returns 0 for an unknown quest kind; otherwise returns the number of stored steps.
	/// </summary>
	public int GetCount(int questkind)
	{
		if(!questTriggerList.ContainsKey(questkind))
			return 0;
		return questTriggerList[questkind].Count;
	}

	public NrQuestTrigger Get(int questKind, int triggerStep) 
	{	
		if (!questTriggerList.ContainsKey(questKind))	
		{
			return null; 
		}
		if (!questTriggerList[questKind].ContainsKey(triggerStep)) 
		{
			return null;
		}
		return questTriggerList[questKind][triggerStep];
	}

	public Dictionary<int, NrQuestTrigger> Get(int questKind)
	{
		if (!questTriggerList.ContainsKey(questKind))
		{
			return null;
		}
		return questTriggerList[questKind];
	}

	/// <summary>
	/// Returns the whole live dictionary rather than a copy, so changes made through it alter the
	/// table.
	/// </summary>
	public Dictionary<int, Dictionary<int, NrQuestTrigger>> GetList()
	{
		return questTriggerList;
	}

	public void Add(int questKind, Dictionary<int, NrQuestTrigger> newData)
	{
		if (!questTriggerList.ContainsKey(questKind))
		{	
			questTriggerList.Add(questKind, newData);
		}
	}

	/// <summary>
	/// Does nothing when the quest kind has not been registered.
	/// </summary>
	public void Add(int questKind, int step, NrQuestTrigger kData) 
	{	
		if (!questTriggerList.ContainsKey(questKind))	
		{
			return; 
		}
		if (questTriggerList[questKind].ContainsKey(step))
		{
			return; 
		}
		questTriggerList[questKind].Add(step, kData); 
	}						
}
