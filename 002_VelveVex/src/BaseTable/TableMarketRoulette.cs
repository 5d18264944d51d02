/*
 * Loads market roulette entries keyed by ticket kind and keeps only rows whose isShow column is 1.
 * Rows reach the table through Add, which casts and forwards to AddInfo. Get and GetKeyList read
 * the table back by ticket kind.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;



namespace BaseTable
{
    public class NrMarketRoulette : ISetRow
    {
		public int ticketKind;
		public int sort;
		public int itemKind;
		public int count;
		public int bonus_count;
		public string titleType;
		public int titleKey;
		public string explainType;
		public int explainKey;
		public int isShow;
		public int costCash;
		
		public int type; // 				0 스테미나, 1 어빌리티, 

        public NrMarketRoulette()
        { }

        public void SetData(NDataReader.Row row)
        {
            int idx = 0;
            row.GetColumn(idx++, ref ticketKind);
			row.GetColumn(idx++, ref sort);
			row.GetColumn(idx++, ref itemKind);
			// Column 3 is skipped, so count comes from column 4.
			++idx;
			row.GetColumn(idx++, ref count);
			row.GetColumn(idx++, ref bonus_count);
			row.GetColumn(idx++, ref titleType);
			row.GetColumn(idx++, ref titleKey);
			row.GetColumn(idx++, ref explainType);
			row.GetColumn(idx++, ref explainKey);
			row.GetColumn(idx++, ref isShow);
			row.GetColumn(idx++, ref costCash);

            // Only item kinds 20000 and 20001 set type. Any other kind leaves type at its default
            // of 0.
            if (itemKind == 20000)
                type = 0;
            else if (itemKind == 20001)
                type = 1;
        }
    }

    public class TableMarketRoulette : NrTSingleton<TableMarketRoulette>, ITable
    {		
        Dictionary<int, NrMarketRoulette> table = new Dictionary<int,NrMarketRoulette>();
        
		TableMarketRoulette()
        { 
        
        }
       
		public bool Initialize()
		{
			return true;
		}

        public void Clear()
        {
            table.Clear();
        }

        public void Add(ISetRow isr)
        {
            NrMarketRoulette data = isr as NrMarketRoulette;
			
            if (null != data)
            {
				AddInfo( data.ticketKind, data );
            }
            else
                global::MPLOG.LogError("TableMarketRoulette cast error!");
        }

        /// <summary>
        /// Rows whose isShow is not 1 are dropped without a log. A second shown row with the same
        /// kind makes Dictionary.Add throw.
        /// </summary>
        public void AddInfo( int kind, NrMarketRoulette info )
        {
			if(info.isShow == 1 )
				table.Add( kind, info );   
        }
        
		public NrMarketRoulette Get( int ticketKind )
        {
            // 없으면, 무시한다.
            if (!table.ContainsKey(ticketKind))            
                return null;
            
            return table[ticketKind];
        }

        /// <summary>
        /// The returned key view is live, so it reflects later Clear or AddInfo calls.
        /// </summary>
        public Dictionary<int, NrMarketRoulette>.KeyCollection GetKeyList()
        {
            return table.Keys;
        }
    }
}
