/*
 * Stores use-unit rows keyed by quest kind, then use-unit group, then unit kind. Adding works top
 * down: a quest kind with its dictionary first, then groups, then units. A deeper Add under a
 * missing parent returns without storing anything, and existing keys are kept rather than
 * overwritten.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class TableQuestUseUnit : NrTSingleton<TableQuestUseUnit>
{
	public Dictionary<int, Dictionary<int, Dictionary<int, NrQuestUseUnit>>> questUseUnit = new Dictionary<int, Dictionary<int, Dictionary<int, NrQuestUseUnit>>>();

	#region Base Function
	
	TableQuestUseUnit(){} //생성자는 싱글톤을 호출하는것을 강제 하기 때문에 오류 발생 할 수 있습니다.

	public bool Initialize()
	{
		return true;
	}

	#endregion

	public Dictionary<int, Dictionary<int, NrQuestUseUnit>> Get(int questKind)
	{
		if (!questUseUnit.ContainsKey(questKind))
		{
			return null;
		}
		return questUseUnit[questKind];
	}

	public Dictionary<int, NrQuestUseUnit> Get(int questKind, int useUnitGroup) 
	{	
		if (!questUseUnit.ContainsKey(questKind))	
		{
			return null; 
		}
		if (!questUseUnit[questKind].ContainsKey(useUnitGroup)) 
		{
			return null;
		}
		return questUseUnit[questKind][useUnitGroup];
	}

	/// <summary>
	/// Indexes directly, unlike Get, so an unknown quest kind throws KeyNotFoundException.
	/// </summary>
	public Dictionary<int, Dictionary<int, NrQuestUseUnit>> GetList(int questKind)
	{
		return questUseUnit[questKind];
	}

	/// <summary>
	/// Stores the given dictionary itself, so later changes the caller makes to it show through the
	/// table.
	/// </summary>
	public void Add(int questKind, Dictionary<int, Dictionary<int, NrQuestUseUnit>> newData)
	{
		if (!questUseUnit.ContainsKey(questKind))
		{
			questUseUnit.Add(questKind, newData);
		}
	}

	public void Add(int questKind, int useUnitGroup, Dictionary<int, NrQuestUseUnit> newData) 
	{	
		if (!questUseUnit.ContainsKey(questKind))	
		{
			return; 
		}
		if (!questUseUnit[questKind].ContainsKey(useUnitGroup)) 
		{
			questUseUnit[questKind].Add(useUnitGroup, newData);
		}
	}

	/// <summary>
	/// A duplicate unit kind within a group is ignored, keeping the first row.
	/// </summary>
	public void Add(int questKind, int useUnitGroup, int unitKind, NrQuestUseUnit kData) 
	{	
		if (!questUseUnit.ContainsKey(questKind))	
		{
			return; 
		}
		if (!questUseUnit[questKind].ContainsKey(useUnitGroup)) 
		{
			return;
		}
		if (questUseUnit[questKind][useUnitGroup].ContainsKey(unitKind))
		{
			return; 
		}
		questUseUnit[questKind][useUnitGroup].Add(unitKind, kData); 
	}				
}
