/*
 * Loads map-control rows into a table that can be queried by kind or walked in load order. Each
 * row reads its columns by position in SetData. The table's Add stores the row under usemapKind in
 * a dictionary and also appends it to a list, so both views hold the same objects. A separate
 * context string is kept alongside, and Clear and Release leave it untouched.
 */
using System.Collections.Generic;
using Simulator;
using ValtaNix;


namespace BaseTable
{
	public class NrTableUsemapControl : ValtaNix.ISetRow
	{
		public int usemapKind;
		public string explain = string.Empty;
		public string fileName = string.Empty;
		public int mapKind;
		public int playerNum;
		public int total_playerNum;

		public int title_lang_id;
		public int victory_lang_id;
		public int comment_lang_id;
		public const int REWARD_NUM = 3;
		public int[] reward_Lang_ID = new int[REWARD_NUM];
		public int[] reward_Quantity = new int[REWARD_NUM];	// 개수
		public int[] reward_Value = new int[REWARD_NUM];		// 값
		public int[] reward_UsemapValue_Idx = new int[REWARD_NUM]; // 인덱스 값 ( 어디 테이블에 얻은거냐)
		public int[] reward_Cash = new int[REWARD_NUM];
		public int[] reward_Exploit = new int[REWARD_NUM];		

		/// <summary>
		/// Columns are read strictly by position: nine scalar fields, then the six values of each
		/// of the three rewards together, 27 columns in all. Inserting a column shifts every field
		/// after it.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out this.usemapKind);
			row.GetColumn(idx++, out this.explain);
			row.GetColumn(idx++, out this.fileName);
			row.GetColumn(idx++, out this.mapKind);
			row.GetColumn(idx++, out this.playerNum);		
			row.GetColumn(idx++, out this.total_playerNum);

			row.GetColumn(idx++, out this.title_lang_id);
			row.GetColumn(idx++, out this.victory_lang_id);
			row.GetColumn(idx++, out this.comment_lang_id );
		

			// Reward i takes all six of its values before reward i+1 starts, so the source columns
			// are grouped per reward, not per field.
			for(int i = 0;i< REWARD_NUM; ++i)
			{
				row.GetColumn(idx++, out this.reward_Lang_ID[i]);
				row.GetColumn(idx++, out this.reward_Quantity[i]);
				row.GetColumn(idx++, out this.reward_Value[i]);
				row.GetColumn(idx++, out this.reward_UsemapValue_Idx[i]);
				row.GetColumn(idx++, out this.reward_Cash[i]);
				row.GetColumn(idx++, out this.reward_Exploit[i]);
			}
			

		}
    }

	public class TableUsemapControl :  NrTSingleton<TableUsemapControl >,ValtaNix.ITable
	{
		private string usemapContext = string.Empty;

		private Dictionary<int, NrTableUsemapControl> dicTable = new Dictionary<int, NrTableUsemapControl>();
		private List<NrTableUsemapControl> listTable = new List<NrTableUsemapControl>();

		#region Method : Constructor

		TableUsemapControl()
		{
		}
		#endregion

		#region Public function

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			this.dicTable.Clear();
			this.listTable.Clear();
		}

		public void Release()
		{
			this.dicTable.Clear();
			this.listTable.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrTableUsemapControl info = isr as NrTableUsemapControl;
			if (info != null)
				this.Add(info.usemapKind, info);
			else
				MPLOG.LogError("NrTableUsemapControl cast error!");
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate kind before the list append runs, so a duplicate
		/// leaves both views unchanged.
		/// </summary>
		public void Add(int kind, NrTableUsemapControl info)
		{
			dicTable.Add(kind, info);
			listTable.Add(info);
		}

        /// <summary>
        /// Returns the dictionary's live key view, which reflects later adds and clears.
        /// </summary>
        public Dictionary<int, NrTableUsemapControl>.KeyCollection GetKindList()
        {
            return this.dicTable.Keys;
        }

		/// <summary>
		/// Unknown kinds give null.
		/// </summary>
		public NrTableUsemapControl Get(int kind)
		{
			if (this.dicTable.ContainsKey(kind))
				return this.dicTable[kind];

			return null;
		}

		/// <summary>
		/// Live list in load order; changes made by a caller affect the table.
		/// </summary>
		public List<NrTableUsemapControl> GetList()
		{
			return this.listTable;
		}

		public int GetListCount()
		{
			return this.listTable.Count;
		}

		public void	SetUsemapContext(string _context)
		{
			this.usemapContext = _context;
		}

		public string	GetUsemapContext()
		{
			return this.usemapContext;
		}
		#endregion
	}

}
