/*
 * Loads multi-page help entries; each row carries a header and a variable number of page blocks.
 * NrContentsHelpInfo.SetData reads the header, skips one column, reads MAX_PAGE, and then reads
 * that many five-column page blocks into PAGE_INFO. TableContentsHelpInfo keeps rows in load
 * order, and Get returns the first row whose KIND matches, or null.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrContentsHelpInfo : ISetRow
{
    public struct tPageInfo
    {
        public int TYPE;
        public string EXPLAIN_TYPE;
        public string EXPLAIN_IDX;
        public string IMAGE_ATLAS;
        public string IMAGE_SPRITE;
    }

    public int KIND;
    public int IDX;
    public string TITLE_TYPE;
    public string TITLE_LANG;
    public int MAX_PAGE;
    public List<tPageInfo> PAGE_INFO = new List<tPageInfo>();    
            
    public NrContentsHelpInfo()
    {}

    public void SetData(NDataReader.Row row)
    {
        int i = 0;
        row.GetColumn(i++, out KIND);
        row.GetColumn(i++, out IDX);        
        row.GetColumn(i++, out TITLE_TYPE);
        row.GetColumn(i++, out TITLE_LANG);        
        // Column 4 is skipped, so MAX_PAGE is column 5 and pages start at column 6. With MAX_PAGE
        // 2, the pages sit in columns 6 to 10 and 11 to 15.
        ++i;
        row.GetColumn(i++, out MAX_PAGE);

        // A MAX_PAGE of 0 or less adds no pages. PAGE_INFO is appended to and never reset, so
        // calling SetData twice on one object doubles the pages.
        for (int j = 0; j < MAX_PAGE; ++j)
        {
            tPageInfo tPage = new tPageInfo();

            row.GetColumn(i++, out tPage.TYPE);
            row.GetColumn(i++, out tPage.EXPLAIN_TYPE);
            row.GetColumn(i++, out tPage.EXPLAIN_IDX);
            row.GetColumn(i++, out tPage.IMAGE_ATLAS);
            row.GetColumn(i++, out tPage.IMAGE_SPRITE);

            PAGE_INFO.Add(tPage);
        }
    }
}

public class TableContentsHelpInfo : NrTSingleton<TableContentsHelpInfo>, ITable
{
    public List<NrContentsHelpInfo> m_ContentsHelpInfo = new List<NrContentsHelpInfo>();

	private TableContentsHelpInfo()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
        m_ContentsHelpInfo.Clear();
	}

	public void Add(ISetRow isr)
	{
        NrContentsHelpInfo info = isr as NrContentsHelpInfo;
		if (null != info)
		{
            m_ContentsHelpInfo.Add(info);
		}
		else
		{
            Debug.LogError("NrContentsHelpInfo cast error!");
			return;
		}
	}

	public NrContentsHelpInfo Get(int iKind)
	{
        for (int i = 0; i < m_ContentsHelpInfo.Count; ++i)
        {
            // IDX plays no part in the match, so among rows sharing a KIND only the first loaded
            // is ever returned here.
            if (m_ContentsHelpInfo[i].KIND == iKind)
                return m_ContentsHelpInfo[i];
        }

		return null;
	}

    public List<NrContentsHelpInfo> GetList()
	{
        return m_ContentsHelpInfo;
	}
}
