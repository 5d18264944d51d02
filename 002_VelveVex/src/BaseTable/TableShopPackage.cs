/*
 * Reads one shop-package row column by column into NrShopPackageInfo and stores each row in the
 * TableShopPackage singleton, keyed by its cashkind. A loader hands rows to Add(ISetRow), which
 * casts them and forwards to Add(int, info). Get, GetList and GetKeyList then read that same
 * dictionary. The last two return the live dictionary and its key view, so callers see any later
 * Clear or Add.
 */
using UnityEngine; 
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrShopPackageInfo : ISetRow 
	{  
        public int                  cashkind;
        public float                cashvalue_and;
        public float                cashvalue_ios;

        public string               title_type;
        public int                  title_key;
        public string               explain_type;
        public int                  explain_key;
        public string               help_type;
        public int                  help_key;
        public string               sprite_name;
        public byte                 is_show_shop;
        public int                  gold;
        public int                  exploit;
        public int                  worker;
        public int                  boost_kind;

        public int                  item_kind;
        public int                  item_level;
        public int                  item_num;

        /// <summary>
        /// Sized to match the loop counts in SetData: six general slots and ten rune kind/level
        /// pairs. A shorter array would throw there.
        /// </summary>
        public int[]				general_kind 		= new int[6];
        public int[]				rune_kind			= new int[10];
        public int[]				rune_level			= new int[10];

        public int                  dailycashkind;
        public int                  add_worker_count;
        
        public NrShopPackageInfo() {}

        /// <summary>
        /// Column order differs from field order. Columns 0-17 are the scalar fields down to
        /// item_num, and 18 and 19 are dailycashkind and add_worker_count. Columns 20-25 are the
        /// six general kinds and 26-45 the rune pairs, so a row has 46 columns in all.
        /// </summary>
        public void SetData(NDataReader.Row row)
        {
            int COL = 0;
            row.GetColumn(COL++, ref cashkind); 
            row.GetColumn(COL++, ref cashvalue_and);
            row.GetColumn(COL++, ref cashvalue_ios);

            row.GetColumn(COL++, ref title_type);
            row.GetColumn(COL++, ref title_key);
            row.GetColumn(COL++, ref explain_type);
            row.GetColumn(COL++, ref explain_key);
            row.GetColumn(COL++, ref help_type);
            row.GetColumn(COL++, ref help_key);
            row.GetColumn(COL++, ref sprite_name);
            row.GetColumn(COL++, ref is_show_shop);
            row.GetColumn(COL++, ref gold);
            row.GetColumn(COL++, ref exploit);
            row.GetColumn(COL++, ref worker);
            row.GetColumn(COL++, ref boost_kind);

            row.GetColumn(COL++, ref item_kind);
            row.GetColumn(COL++, ref item_level);
            row.GetColumn(COL++, ref item_num); 

			row.GetColumn(COL++, ref dailycashkind);
            row.GetColumn(COL++, ref add_worker_count);

			for (int i = 0; i < 6; ++i)
			{
                row.GetColumn(COL++, ref general_kind[i]);
			}

			// Kind and level alternate for each rune, so rune i sits at columns 26+2i and 27+2i.
			// Rune 2, for example, reads columns 30 and 31.
			for (int i = 0; i < 10; ++i)
			{
				row.GetColumn(COL++, ref rune_kind[i]);
				row.GetColumn(COL++, ref rune_level[i]);
			}
        }
	}

    public class TableShopPackage : NrTSingleton<TableShopPackage>, ITable
	{
		public Dictionary<int, NrShopPackageInfo> dic_PackageInfo 		= new Dictionary<int, NrShopPackageInfo>();

		private TableShopPackage() {}

		public bool Initialize() 
		{
			return true;
		}
		
		public void Clear()
		{ 
			dic_PackageInfo.Clear();
		}

		public void Add(ISetRow isr) 
		{
			NrShopPackageInfo info = isr as NrShopPackageInfo;
			// A row of any other type is logged and dropped, and the dictionary is left unchanged.
			if(info != null)
				Add(info.cashkind, info);
			else
				MPLOG.LogError("NrShopPackageInfo cast error!");
		}

		public void Add(int kind, NrShopPackageInfo info)
		{ 
			// Dictionary.Add throws ArgumentException when the kind is already present, so a
			// second row with the same cashkind stops the load there.
			dic_PackageInfo.Add(kind, info);
		}

		public NrShopPackageInfo Get(int kind)
		{
			// Returns null for an unknown kind, so callers must check the result before using it.
			if(dic_PackageInfo.ContainsKey(kind) == true)
			{
				return dic_PackageInfo[kind];
			}
			
			return null;
		}
		
		public Dictionary<int, NrShopPackageInfo> GetList()
		{
			return dic_PackageInfo;
		}

		public Dictionary<int, NrShopPackageInfo>.KeyCollection GetKeyList()
		{
			return dic_PackageInfo.Keys;
		}
	}
}
