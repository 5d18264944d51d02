/*
 * Holds the PvP coming-soon guide entries, one per guide index. Each entry has a condition and a
 * variable number of texture entries, all read from the same row. TablePvpComingSoon stores them
 * by guide index and returns null for any index it lacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class NrPvpComingSoon : ValtaNix.ISetRow
{
	public int		m_iTextureMaxCnt;
	public int		m_iGuide_Idx;			// UIGUIDE_INFO.CSV의 인덱스
	public string	m_strComment;			// 설명
	public tCondition_Flag m_tCondition_Flag;	// 조건타입/조건플래그
	public tTextureInfo[]	m_tTextureInfo;

	public struct tCondition_Flag
	{
		public string strType;
		public string strValue;
	}

	public struct tTextureInfo
	{
		public string strType;
		public int iIdx;
		public string strAtlasName;
		public string strImageName;
	}

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;
		row.GetColumn(iCol++, out m_iGuide_Idx);
		row.GetColumn(iCol++, out m_strComment);
		row.GetColumn(iCol++, out m_tCondition_Flag.strType);
		row.GetColumn(iCol++, out m_tCondition_Flag.strValue);
		// The row is variable length: five fixed columns, then this count of four-column texture
		// groups. A count of 2 reads columns 5 to 12, so the row needs 13 columns.
		row.GetColumn(iCol++, out m_iTextureMaxCnt);

		// A count of 0 gives an empty array; a negative count makes the array allocation throw
		// OverflowException.
		m_tTextureInfo = new tTextureInfo[m_iTextureMaxCnt];
		for(int i = 0; i < m_iTextureMaxCnt; ++i)
		{
			row.GetColumn(iCol++, out m_tTextureInfo[i].strType);
			row.GetColumn(iCol++, out m_tTextureInfo[i].iIdx);
			row.GetColumn(iCol++, out m_tTextureInfo[i].strAtlasName);
			row.GetColumn(iCol++, out m_tTextureInfo[i].strImageName);
		}
	}
}

public class TablePvpComingSoon : NrTSingleton<TablePvpComingSoon>, ValtaNix.ITable
{
	public Dictionary<int, NrPvpComingSoon> PvpComingSoonList = new Dictionary<int, NrPvpComingSoon>();

	TablePvpComingSoon( ) { }

	public bool Initialize( )
	{
		return true;
	}

	public void Clear( )
	{
		PvpComingSoonList.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrPvpComingSoon info = isr as NrPvpComingSoon;
		if (info != null)
		{
			// Dictionary.Add throws ArgumentException on a repeated guide index.
			PvpComingSoonList.Add(info.m_iGuide_Idx, info);
		}
		else
		{
			Debug.LogError("NrPvPLevelUp cast error!");
		}
	}

	public Dictionary<int, NrPvpComingSoon> GetList()
	{
		return PvpComingSoonList;
	}

	public NrPvpComingSoon Get(int GuidIdx)
	{
		if (PvpComingSoonList.ContainsKey(GuidIdx))
		{
			return PvpComingSoonList[GuidIdx];
		}

		return null;
	}
}
