/*
 * Loads natural object definitions and groups them in lists by type. Add appends each parsed row
 * to the list for its type and creates that list on first use. Get searches every list for a kind.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;


namespace BaseTable
{
    public class NrNaturalObjectInfo : ISetRow
	{
		public int		m_i32Type;
		public int		m_i32Kind;
		public int		m_i32SizeX;
        public int		m_i32SizeY;
        public int      m_i32Level;
        public string	m_strPrefabName;
		public int		m_i32RemoveTime;
        public NrNaturalObjectInfo() { }
        
		public void SetData(NDataReader.Row row)
        {
			int i = 0;
			row.GetColumn(i++, ref m_i32Type);
			row.GetColumn(i++, ref m_i32Kind);
			row.GetColumn(i++, ref m_i32SizeX);
			row.GetColumn(i++, ref m_i32SizeY);			
			row.GetColumn(i++, ref m_i32Level);			
			row.GetColumn(i++, ref m_strPrefabName);			
			// Column 6 is skipped, so the remove time comes from column 7.
			++i;
			row.GetColumn(i++, ref m_i32RemoveTime);
		}
    }
    
    public class TableNaturalObjectInfo : NrTSingleton<TableNaturalObjectInfo>, ITable
    {		
        Dictionary<int, List<NrNaturalObjectInfo>> m_NaturalObjectList = new Dictionary<int,List<NrNaturalObjectInfo>>();

		TableNaturalObjectInfo()
        { 
        
        }
       
		public bool Initialize()
		{
			return true;
		}

        public void Clear()
        {
            m_NaturalObjectList.Clear();
        }

        public void Add(ISetRow isr)
        {
			NrNaturalObjectInfo info = isr as NrNaturalObjectInfo;
			if (null != info)
			{
				if(m_NaturalObjectList.ContainsKey(info.m_i32Type))
				{
					m_NaturalObjectList[info.m_i32Type].Add(info);
				}
				else
				{
					List<NrNaturalObjectInfo> infoList = new List<NrNaturalObjectInfo>();
					infoList.Add(info);
					m_NaturalObjectList.Add(info.m_i32Type, infoList);
				}
            }
            else
                UnityEngine.Debug.LogError("NrNaturalObjectInfo error!");
        }
        
		/// <summary>
		/// Scans every list in turn and returns the first entry with a matching kind in the
		/// dictionary's enumeration order, or null if none matches. The cost grows with the total
		/// row count.
		/// </summary>
		public NrNaturalObjectInfo Get( int i32Kind )
        {
			foreach(var e in m_NaturalObjectList)
			{
                // kind를 index로 사용할 수 없으니까 멍청한 방식으로..
				foreach(var ee in e.Value)
				{
					if(ee.m_i32Kind == i32Kind)
						return ee;
				}
			}
            return null;
        }
    }
}
