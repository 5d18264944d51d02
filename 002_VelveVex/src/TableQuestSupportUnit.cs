/*
 * Stores support units three levels deep: quest kind, then support unit group, then unit kind.
 * Each Add overload only extends a level whose parent already exists. A quest kind must therefore
 * be added with its dictionary first, then its groups, then its units. A deeper Add under a
 * missing parent returns without storing anything, and existing keys are never replaced.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class TableQuestSupportUnit : NrTSingleton<TableQuestSupportUnit>
{
	public Dictionary<int, Dictionary<int, Dictionary<int, NrQuestSupportUnit>>> supportUnitList = new Dictionary<int, Dictionary<int, Dictionary<int, NrQuestSupportUnit>>>();

	#region Base Function
	
	TableQuestSupportUnit(){} //생성자는 싱글톤을 호출하는것을 강제 하기 때문에 오류 발생 할 수 있습니다.

	public bool Initialize()
	{
		return true;
	}

	#endregion

	public Dictionary<int, Dictionary<int, NrQuestSupportUnit>> Get(int questKind)
	{
		if (!supportUnitList.ContainsKey(questKind))
		{
			return null;
		}
		return supportUnitList[questKind];
	}

	public Dictionary<int, NrQuestSupportUnit> Get(int questKind, int supportUnitGroup) 
	{	
		if (!supportUnitList.ContainsKey(questKind))	
		{
			return null; 
		}
		if (!supportUnitList[questKind].ContainsKey(supportUnitGroup)) 
		{
			return null;
		}
		return supportUnitList[questKind][supportUnitGroup];
	}

	public NrQuestSupportUnit Get(int questKind, int supportUnitGroup, int unitKind) 
	{	
		if (!supportUnitList.ContainsKey(questKind))	
		{
			return null; 
		}
		if (!supportUnitList[questKind].ContainsKey(supportUnitGroup)) 
		{
			return null;
		}
		if (!supportUnitList[questKind][supportUnitGroup].ContainsKey(unitKind))
		{
			return null;
		}
		return supportUnitList[questKind][supportUnitGroup][unitKind];
	}

	/// <summary>
	/// Unlike Get, this indexes the dictionary directly, so an unknown quest kind throws
	/// KeyNotFoundException instead of returning null.
	/// </summary>
	public Dictionary<int, Dictionary<int, NrQuestSupportUnit>> GetList(int questKind)
	{
		return supportUnitList[questKind];
	}

	/// <summary>
	/// Stores the caller's dictionary itself, so entries the caller adds to it later also appear in
	/// the table.
	/// </summary>
	public void Add(int questKind, Dictionary<int, Dictionary<int, NrQuestSupportUnit>> newData)
	{
		if (!supportUnitList.ContainsKey(questKind))
		{	
			supportUnitList.Add(questKind, newData);
		}
	}

	public void Add(int questKind, int supportUnitGroup, Dictionary<int, NrQuestSupportUnit> newData) 
	{	
		if (!supportUnitList.ContainsKey(questKind))	
		{
			return; 
		}
		if (!supportUnitList[questKind].ContainsKey(supportUnitGroup)) 
		{
			supportUnitList[questKind].Add(supportUnitGroup, newData); 
		}
	}

	/// <summary>
	/// Returns early when the quest kind or group is missing, and ignores a duplicate unit kind,
	/// keeping the first unit.
	/// </summary>
	public void Add(int questKind, int supportUnitGroup, int unitKind, NrQuestSupportUnit kData) 
	{	
		if (!supportUnitList.ContainsKey(questKind))	
		{
			return; 
		}
		if (!supportUnitList[questKind].ContainsKey(supportUnitGroup)) 
		{
			return;
		}
		if (supportUnitList[questKind][supportUnitGroup].ContainsKey(unitKind))
		{
			return; 
		}
		supportUnitList[questKind][supportUnitGroup].Add(unitKind, kData); 
	}	
}
