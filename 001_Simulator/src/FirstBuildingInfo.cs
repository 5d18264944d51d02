/*
 * Groups initial building placements by ground kind. NrFirstBuildingInfo reads eleven columns in
 * declaration order; the last six go into short fields. TableFirstBuildingInfo.Add(ISetRow) casts
 * each row, and the private Add appends it to the list for its i32Groundkind, keeping load order.
 * Get returns that stored list.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrFirstBuildingInfo : ISetRow
{
	public int i32Groundkind;
	public string strSceneName;
	public int i32BuildingKind;
	public string strBuildingCode;
	public string strBuildingName;
	public short i16BuildingLevel;
	public short i16PosX;
	public short i16PosY;
	public short i16Angle;
	public short i16Type;
	public short i16Grade;
	
	public NrFirstBuildingInfo()
	{

	}

	public void SetData(NDataReader.Row row)
	{
		int i = 0;

		row.GetColumn(i++, out i32Groundkind);
		row.GetColumn(i++, out strSceneName);
		row.GetColumn(i++, out i32BuildingKind);
		row.GetColumn(i++, out strBuildingCode);
		row.GetColumn(i++, out strBuildingName);
		row.GetColumn(i++, out i16BuildingLevel);
		row.GetColumn(i++, out i16PosX);
		row.GetColumn(i++, out i16PosY);
		row.GetColumn(i++, out i16Angle);
		row.GetColumn(i++, out i16Type);
		row.GetColumn(i++, out i16Grade);
	}
}

public class TableFirstBuildingInfo : NrTSingleton<TableFirstBuildingInfo>, ITable
{
	public Dictionary<int, List<NrFirstBuildingInfo>> m_FirstBuildingInfoList = new Dictionary<int, List<NrFirstBuildingInfo>>();
	
	private TableFirstBuildingInfo()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		m_FirstBuildingInfoList.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrFirstBuildingInfo info = isr as NrFirstBuildingInfo;
		
		if (null != info)
		{
			Add(info);
		}
		else
		{
			Debug.LogError("NrQuestReplay cast error!");
			return;
		}
	}
	
	private void Add(NrFirstBuildingInfo info)
	{
		// The first row for a ground kind creates its list, and later rows join it, so duplicate
		// rows are all kept.
		if (m_FirstBuildingInfoList.ContainsKey(info.i32Groundkind) == true)
		{
			m_FirstBuildingInfoList[info.i32Groundkind].Add(info);
		}
		else	
		{
			List<NrFirstBuildingInfo> list = new List<NrFirstBuildingInfo>();
			list.Add(info);
			
			m_FirstBuildingInfoList.Add(info.i32Groundkind, list);
		}
	}

	/// <summary>
	/// Returns null for a ground kind with no rows, not an empty list. The returned list is the
	/// table's own, so changes to it alter the table.
	/// </summary>
	public List<NrFirstBuildingInfo> Get(int iGroundkind)
	{
		if(false == m_FirstBuildingInfoList.ContainsKey(iGroundkind))
		{
			return null;
		}  	   

		return m_FirstBuildingInfoList[iGroundkind];
	}
}
