/*
 * Collects load info rows (kind, description and two byte flags) into a list in the order Add is
 * called, and Get hands back that same list.
 */
using System.Collections.Generic;


namespace BaseTable
{
	public class NrLoadInfo : ValtaNix.ISetRow
	{
		public int 						kind;
		public string					explain;
		
		public byte 					siege;				// 공성
		public byte 					rts;				// AI 전투
		
		public void SetData(ValtaNix.NDataReader.Row row)
		{
            int col = 0;

            row.GetColumn(col++, out kind);
            row.GetColumn(col++, out explain);
            row.GetColumn(col++, out siege);

			row.GetColumn(col++, out rts);
		}
	}

	public class TableLoadInfo : NrTSingleton<TableLoadInfo>, ValtaNix.ITable
	{
        /// <summary>
        /// Unlike the dictionary-backed tables, rows that share a kind are all kept.
        /// </summary>
        public List<NrLoadInfo> loadList = new List<NrLoadInfo>();
		
        #region Init.
        private TableLoadInfo()
		{
		}
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			loadList.Clear();
		}

        public void Release()
        {
            loadList.Clear();
        }
		
		public void Add(ValtaNix.ISetRow isr)
		{
			NrLoadInfo info = isr as NrLoadInfo;

	        if (info != null)
	        {
				Add(info);
	        }
	        else
	        {
	            MPLOG.LogError("NrLoadInfo cast error!");
	        }
		}

        public void Add(NrLoadInfo info)
        {
            loadList.Add(info);
        }
		#endregion

        public List<NrLoadInfo> Get()
        {
            // Returns the live list, not a copy, so a caller's changes show up in the table and a
            // later Clear or Release empties what the caller holds.
            return loadList;
        }
	}
}
