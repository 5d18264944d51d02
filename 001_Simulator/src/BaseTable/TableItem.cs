/*
 * Loads item rows and indexes them by kind and level in one 64-bit key. It also keeps a list of
 * distinct kinds and a list of kinds that have a recipe. During SetData each row's recipe text is
 * parsed into (item kind, count) pairs through TableItem.Instance.ParseRecipe, so the table
 * singleton is in use while rows are read. Lookups by kind alone assume level 1, and
 * FindKindByCode searches only the level-1 rows of craftable kinds.
 */
namespace BaseTable
{
	using System;
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// One recipe ingredient: an item kind and the count required.
	/// </summary>
	public class NrRecipeItemInfo
	{
		public int ItemKind;
		public int ItemNum;

		public NrRecipeItemInfo(int _itemkind, int _itemnum)
		{
			this.ItemKind = _itemkind;
			this.ItemNum = _itemnum;
		}
	}

	public class NrItemInfo : ISetRow
	{
		public int				ITEM_KIND;
		public string			ITEM_CODE;
		public string			ITEM_NAME_Type;
		public string			ITEM_NAME_Idx;
		public string			ITEM_NAME;
		public string			ITEM_IMAGE;
		public int				ITEM_LV;
		public string			ITEM_TYPE;
		public string			ITEM_TARGET;
		public string			USE_TYPE;
		public int				RANGE;
		public int				ATTACKTYPE;
		public float			ATTACKPOWER;
		public float			HEALPOWER;
		public int				SKILL1;
		public int				SKILL2;
		public int				SKILL3;
		public int				STORAGE_LV;
		public int				CRAFT_TIME;
		public int				SORT;
		public int				SKILL1_PARAM;
		public int				SKILL2_PARAM;
		public int				SKILL3_PARAM;
		public float			COOL_TIME;
		public float			DURATION;
		public string			EXPLAIN_Type;
		public string			EXPLAIN_Idx;
		public string			EXPLAIN;

		public int				UPGRADEBUILD_LV;
		public int				UPGRADE_RICE;
		public int				UPGRADE_TIME;
		public int				COST_CASH;
		public int				SELL_COUNT;
		public int				BATTLEROOM_USE;
		public int				COST_GOLD;
		public int				MARKET_GOLD;
		public int				MERCHANT_GOLD;

		public int				Prob;
		public int				GENERAL_EXP;
		public int				SHOW_ITEM_LV;

		/// <summary>
		/// Filled by ParseRecipe. It is an empty list when the recipe column is "0" or has no
		/// tokens.
		/// </summary>
		public List<NrRecipeItemInfo>				Recipe;		// 시작조건아이템(+로연결)

		public NrItemInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int col = 0;
			string recipe = string.Empty;	// 시작조건아이템(+로연결)

			row.GetColumn(col++, out ITEM_KIND);
			// The code is lowercased at load, and FindKindByCode also lowercases both sides before
			// comparing.
			row.GetColumn(col++, out ITEM_CODE); ITEM_CODE = ITEM_CODE.ToLower();
			row.GetColumn(col++, out ITEM_NAME_Type);
			row.GetColumn(col++, out ITEM_NAME_Idx);
			row.GetColumn(col++, out ITEM_NAME);
			row.GetColumn(col++, out ITEM_IMAGE);
			row.GetColumn(col++, out ITEM_LV);
			row.GetColumn(col++, out ITEM_TYPE);
			row.GetColumn(col++, out ITEM_TARGET);
			row.GetColumn(col++, out USE_TYPE);
			row.GetColumn(col++, out RANGE);
			row.GetColumn(col++, out ATTACKTYPE);
			row.GetColumn(col++, out ATTACKPOWER);
			row.GetColumn(col++, out HEALPOWER);
			row.GetColumn(col++, out SKILL1);
			row.GetColumn(col++, out SKILL2);
			row.GetColumn(col++, out SKILL3);
			row.GetColumn(col++, out STORAGE_LV);
			row.GetColumn(col++, out CRAFT_TIME);
			row.GetColumn(col++, out recipe);
			row.GetColumn(col++, out SORT);
			row.GetColumn(col++, out SKILL1_PARAM);
			row.GetColumn(col++, out SKILL2_PARAM);
			row.GetColumn(col++, out SKILL3_PARAM);
			row.GetColumn(col++, out COOL_TIME);
			row.GetColumn(col++, out DURATION);
			row.GetColumn(col++, out EXPLAIN_Type);
			row.GetColumn(col++, out EXPLAIN_Idx);
			row.GetColumn(col++, out EXPLAIN);
			// The column value is replaced by a text lookup from EXPLAIN_Type and EXPLAIN_Idx, so
			// the column read only moves the index forward.
			EXPLAIN = NTextManager.Instance.GetText(EXPLAIN_Type, EXPLAIN_Idx, string.Empty);
			row.GetColumn(col++, out UPGRADEBUILD_LV);
			row.GetColumn(col++, out UPGRADE_RICE);
			row.GetColumn(col++, out UPGRADE_TIME);
			row.GetColumn(col++, out COST_CASH);
			row.GetColumn(col++, out SELL_COUNT);
			row.GetColumn(col++, out BATTLEROOM_USE);
			row.GetColumn(col++, out COST_GOLD);
			row.GetColumn(col++, out MARKET_GOLD);
			row.GetColumn(col++, out MERCHANT_GOLD);
			row.GetColumn(col++, out Prob);
			// The Filter column is skipped without being read.
			col++;//Filter

			row.GetColumn(col++, out GENERAL_EXP);
			row.GetColumn(col++, out SHOW_ITEM_LV);

			// Runs after all columns are read, because it needs the recipe text captured at column
			// 19.
			Recipe = TableItem.Instance.ParseRecipe(recipe);
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the clone and the original share the same Recipe list.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		public enum ATTACK_TYPE
		{
			NONE = 0,
			VALUE = 1,
			RATE = 2
		}
	};

	public class TableItem : NrTSingleton<TableItem>, ITable
	{
		private Dictionary<long, NrItemInfo> itemtable = new Dictionary<long, NrItemInfo>();

		public Dictionary<long, NrItemInfo> ItemTable
		{
			get { return itemtable; }
		}

		private List<int> ItemKinds = new List<int>();
		private List<int> craftablekinds = new List<int>();

		private TableItem()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			itemtable.Clear();
			ItemKinds.Clear();
			craftablekinds.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrItemInfo recv_class = isr as NrItemInfo;

			if (null != recv_class)
			{
				AddItemInfo(recv_class.ITEM_KIND, recv_class.ITEM_LV, recv_class);
			}
			else
			{
				MPLOG.LogError("NrItemInfo cast error!");
			}
		}

		private static char[] recipe_split_sep = new char[] { '(', ')', '+' };
		/// <summary>
		/// The exact string "0" means no recipe. Otherwise, splitting on '(', ')' and '+' with
		/// empty entries removed gives alternating kind and count tokens. For example,
		/// "(101+2)+(205+1)" gives 101, 2, 205, 1, which become (101,2) and (205,1). An odd token
		/// count throws IndexOutOfRangeException, and a non-numeric token throws FormatException.
		/// </summary>
		public List<NrRecipeItemInfo> ParseRecipe(string recipe)
		{
			List<NrRecipeItemInfo> res = new List<NrRecipeItemInfo>();

			if (recipe == "0")
				return res;

			string[] vrecipe = recipe.Split(recipe_split_sep, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < vrecipe.Length; i += 2)
			{
				int itemkind = int.Parse(vrecipe[i]);
				int num = int.Parse(vrecipe[i + 1]);

				res.Add(new NrRecipeItemInfo(itemkind, num));
			}

			return res;
		}

		/// <summary>
		/// The kind goes in the high 32 bits and the level, read as unsigned, in the low 32 bits,
		/// so a negative level cannot change the kind bits. For example, kind 3 and level 2 give
		/// 12884901890.
		/// </summary>
		private long MAKE_KEY(int kind, int level)
		{
			long key = ((long)kind << 32) | (uint)level;
			return key;
		}

		/// <summary>
		/// A duplicate kind and level pair throws from Dictionary.Add. ItemKinds keeps first-seen
		/// order, and a kind becomes craftable if any of its levels has a recipe.
		/// </summary>
		public void AddItemInfo(int kind, int level, NrItemInfo info)
		{
			long key = MAKE_KEY(kind, level);

			itemtable.Add(key, info);

			if (ItemKinds.Contains(kind) == false)
				ItemKinds.Add(kind);

			if (info.Recipe.Count > 0)
				if (craftablekinds.Contains(kind) == false)
					craftablekinds.Add(kind);
		}

		/// <summary>
		/// Assumes level 1, so kinds whose rows start at another level return null here.
		/// </summary>
		public NrItemInfo Get(int item_kind)
		{
			return Get(item_kind, 1);
		}

		public NrItemInfo Get(int item_kind, int item_level)
		{
			long key = MAKE_KEY(item_kind, item_level);

			if (itemtable.ContainsKey(key) == false)
				return null;

			return itemtable[key];
		}

		/// <summary>
		/// Every item of any level whose recipe uses the given kind is checked. An item that lists
		/// the ingredient twice is added twice, since the inner loop does not stop at the first
		/// match. Only items whose target is exactly "GROUND" or "GenaralTreasure" are returned.
		/// </summary>
		public List<NrItemInfo> GetItemsbyRecipe(int _recipe_kind)
		{
			List<NrItemInfo> list = new List<NrItemInfo>();

			foreach (NrItemInfo info in itemtable.Values)
			{
				for (int i = 0; i < info.Recipe.Count; ++i)
				{
					if (info.Recipe[i].ItemKind == _recipe_kind)
					{
						if (info.ITEM_TARGET == "GROUND" || info.ITEM_TARGET == "GenaralTreasure")
							list.Add(info);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns a new list of items whose ITEM_TYPE exactly equals the argument, case-sensitive.
		/// The result may be empty.
		/// </summary>
		public List<NrItemInfo> GetItemsbyType(string _type)
		{
			List<NrItemInfo> list = new List<NrItemInfo>();

			foreach (NrItemInfo info in itemtable.Values)
			{
				if (_type == info.ITEM_TYPE)
					list.Add(info);
			}
			return list;
		}

		/// <summary>
		/// Returns the live list, so a caller's changes affect the table.
		/// </summary>
		public List<int> GetItemKinds()
		{
			return ItemKinds;
		}

		public List<int> GetCraftableItems()
		{
			return craftablekinds;
		}

		/// <summary>
		/// Checks only craftable kinds that have a level-1 row, comparing codes without regard to
		/// case. Returns -1 when nothing matches.
		/// </summary>
		public int FindKindByCode(string code)
		{
			foreach (int kind in craftablekinds)
			{
				long key = MAKE_KEY(kind, 1);
				NrItemInfo item = null;

				itemtable.TryGetValue(key, out item);
				if (item == null)
					continue;

				if (item.ITEM_CODE.ToLower() == code.ToLower())
				{
					return kind;
				}
			}

			return -1;
		}
	};

}
