/*
 * Stores content-limit rows keyed by their TYPE string, ignoring case. NrContentlimit reads TYPE
 * and five parameters from columns 0 to 5. The table lowercases TYPE both when adding and in Get,
 * so lookups match however the type is capitalised.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using ValtaNix;

public class NrContentlimit : ISetRow
{
	public string TYPE;
	public int PARAM_1;
	public string PARAM_2;
	public int PARAM_3;
	public int PARAM_4;
	public int PARAM_5;

	public NrContentlimit()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int index = 0;
		row.GetColumn(index++, out TYPE);
		row.GetColumn(index++, out PARAM_1);
		row.GetColumn(index++, out PARAM_2);
		row.GetColumn(index++, out PARAM_3);
		row.GetColumn(index++, out PARAM_4);
		row.GetColumn(index++, out PARAM_5);				
	}
}

public class TableContentlimit : NrTSingleton<TableContentlimit>, ITable
{
	public Dictionary<string, NrContentlimit> m_ContentlimitList = new Dictionary<string, NrContentlimit>();

	TableContentlimit()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		m_ContentlimitList.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrContentlimit info = isr as NrContentlimit;

		if (null != info)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("NrContentlimit cast error!");

			return;
		}
	}

	private void Add(NrContentlimit info)
	{
		// The first row for a type wins, and a later row such as "PVP" after "pvp" is dropped
		// without logging. A null TYPE throws NullReferenceException at ToLower.
		if (!m_ContentlimitList.ContainsKey(info.TYPE.ToLower()))
			m_ContentlimitList.Add(info.TYPE.ToLower(), info);
	}

	public NrContentlimit Get(string TYPE)
	{
		if (m_ContentlimitList.ContainsKey(TYPE.ToLower()))
			return m_ContentlimitList[TYPE.ToLower()];
		else
		{
			return null;
		}
	}
}
