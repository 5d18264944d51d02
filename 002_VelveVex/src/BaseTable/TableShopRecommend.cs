/*
 * Holds shop recommendation rows of four columns and stores them in the TableShopRecommend
 * singleton, keyed by recommandkind. Rows arrive through Add(ISetRow), which casts them and
 * forwards them. Get returns null for a missing key, while GetList and GetKeyList hand out the
 * live dictionary and its key view.
 */
using UnityEngine; 
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrShopRecommendInfo : ISetRow 
    {
        public int                  recommandkind;
        public int                  itemtype;
        public int                  kind;
        public int                  sort;

        public NrShopRecommendInfo() { }

        /// <summary>
        /// Columns are read from column 0 in the order recommandkind, itemtype, kind, sort.
        /// </summary>
        public void SetData(NDataReader.Row row)
        {
            int COL = 0;
            row.GetColumn(COL++, ref recommandkind);
            row.GetColumn(COL++, ref itemtype);
            row.GetColumn(COL++, ref kind);
            row.GetColumn(COL++, ref sort);
        }
	}

    public class TableShopRecommend : NrTSingleton<TableShopRecommend>, ITable
    {
		public Dictionary<int, NrShopRecommendInfo> dic_RecommandInfo 		= new Dictionary<int, NrShopRecommendInfo>();

		private TableShopRecommend() {}

        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            dic_RecommandInfo.Clear();
        }

		public void Add(ISetRow isr) 
		{
			NrShopRecommendInfo info = isr as NrShopRecommendInfo;
			// A row of any other type is only logged and is not stored.
			if(info != null)
				Add(info.recommandkind, info);
			else
				MPLOG.LogError("NrShopPackageInfo cast error!");
		}

		public void Add(int kind, NrShopRecommendInfo info)
		{ 
			// Throws ArgumentException on a repeated recommandkind, so each recommendation kind
			// may appear only once.
			dic_RecommandInfo.Add(kind, info); 
		}

		public NrShopRecommendInfo Get(int kind)
		{
			if(dic_RecommandInfo.ContainsKey(kind) == true)
			{
				return dic_RecommandInfo[kind];
			}
			
			return null;
		}

		public int GetCount()
		{
			return dic_RecommandInfo.Count;
		}

		public Dictionary<int, NrShopRecommendInfo> GetList()
		{
			return dic_RecommandInfo;
		}

		public Dictionary<int, NrShopRecommendInfo>.KeyCollection GetKeyList()
		{
			return dic_RecommandInfo.Keys;
		}			

    }
}
