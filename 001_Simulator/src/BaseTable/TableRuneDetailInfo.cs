/*
 * Stores rune detail rows and a second lookup of attribute data, and answers queries that combine
 * the two. UserParse fills the attribute lookup from the [CommonValue] section. It then builds
 * table rows from the [Table] section using the supplied constructor and hands them to Add. Rows
 * are stored under a 64-bit key made from kind and level. Later calls look up a row by that key
 * and test its atb bit flags, or match atb against the attribute lookup.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class TableRuneDetailInfo : NrTSingleton<TableRuneDetailInfo>, ITable
	{
		/// <summary>
		/// Keyed by the exact atb value. GetSpriteATB looks here for a row's whole atb, not for its
		/// individual bits.
		/// </summary>
		Dictionary<ushort, NrRuneDetailInfo_ATB>	rune_detail_atb_table = new Dictionary<ushort, NrRuneDetailInfo_ATB>();
		Dictionary<long, NrRuneDetailInfo>			rune_detail_table = new Dictionary<long, NrRuneDetailInfo>();

		private TableRuneDetailInfo()
		{
		}

		public Dictionary<long, NrRuneDetailInfo> Rune_detail_table
		{
			get
			{
				return rune_detail_table;
			}
		}

		public bool Initialize()
		{
			return true;
		}

		public bool UserParse(NDataReader dr, ITable table, NDataGenericLoader.DataCtor ctor)
		{
			// The two sections go to different places. [CommonValue] rows fill the local attribute
			// lookup directly, while [Table] rows pass through table.Add.
			if (dr.BeginSection("[CommonValue]"))
			{
				foreach (NDataReader.Row l in dr)
				{
					NrRuneDetailInfo_ATB data = new NrRuneDetailInfo_ATB();
					data.SetData(l);
					add_sprite_info(data);
				}
			}

			if (dr.BeginSection("[Table]"))
			{
				foreach (NDataReader.Row l in dr)
				{
					ISetRow row = ctor();
					row.SetData(l);
					table.Add(row);
				}
			}
			return true;
		}

		public void add_sprite_info(NrRuneDetailInfo_ATB data)
		{
			// When two rows share an atb value, the first one kept wins and later ones are ignored
			// without error.
			if (!rune_detail_atb_table.ContainsKey(data.atb))
				rune_detail_atb_table.Add(data.atb, data);
		}

		/// <summary>
		/// Returns an empty string when either the kind and level or its atb has no entry; the
		/// level defaults to 1.
		/// </summary>
		public string GetSpriteATB(int kind, int level = 1)
		{
			NrRuneDetailInfo info = Get(kind, level);
			if (info == null)
				return string.Empty;

			if (!rune_detail_atb_table.ContainsKey(info.atb))
				return string.Empty;

			return rune_detail_atb_table[info.atb].srprite_mark;
		}

		public void Clear()
		{
			rune_detail_table.Clear();
			rune_detail_atb_table.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrRuneDetailInfo info = isr as NrRuneDetailInfo;
			if (info != null)
			{
				AddInfo(info.kind, info.level, info);
			}
			else
			{
				MPLOG.LogError("NrRuneDetailInfo cast error!");
			}
		}

		long MAKE_KEY(int kind, int level)
		{
			// Kind fills the upper 32 bits. Level is cast to uint so a negative level cannot
			// sign-extend over the kind bits. For example, kind 5 and level 2 give 5·2^32 + 2 =
			// 21474836482.
			return (((long)kind << 32) | ((uint)level));
		}

		public void AddInfo(int kind, int level, NrRuneDetailInfo info)
		{
			// Dictionary.Add throws on a kind and level pair that is already present.
			rune_detail_table.Add(MAKE_KEY(kind, level), info);
		}

		public NrRuneDetailInfo Get(int _kind)
		{
			return Get(_kind, 1);
		}

		public NrRuneDetailInfo Get(int _kind, int _level)
		{
			long key = MAKE_KEY(_kind, _level);

			if (!rune_detail_table.ContainsKey(key))
				return null;

			return rune_detail_table[key];
		}

		/// <summary>
		/// True when every bit of the row's atb is contained in _atb. For example, a row atb of
		/// 0b011 tested against 0b001 gives false, and a row atb of 0 passes against any mask.
		/// </summary>
		public bool CompareATB(int _kind, int _level, GameDef.eRUNEATB _atb)
		{
			NrRuneDetailInfo info = Get(_kind, _level);
			if (info == null)
				return false;

			if ((info.atb & (ushort)_atb) == info.atb)
				return true;

			return false;
		}
	

		/// <summary>
		/// True when any bit overlaps. The same row atb of 0b011 tested against 0b001 gives true
		/// here.
		/// </summary>
		public bool IsATB(int _kind, int _level, GameDef.eRUNEATB _atb)
		{
			NrRuneDetailInfo info = Get(_kind, _level);
			if (info == null)
				return false;

			if ((info.atb & (ushort)_atb) != 0)
				return true;

			return false;
		}

		/// <summary>
		/// Builds "first / second". The first part comes from ATTACK, or else DEFENCE. The second
		/// comes from ARROWHEAD, then CIRCLE, then RHOMBUS, and the first match wins. The separator
		/// is appended even when neither side matches. Items that are not runes return an empty
		/// string.
		/// </summary>
		public string GetTextATB(int _kind, int _level)
		{
			string str = string.Empty;

			NrItemBasicInfo bi = NrTSingleton<TableItemBasicInfo>.Instance.Get(_kind, _level);
			if ((int)bi.itemType == (int)GameDef.eITEM_TYPE.TYPE_RUNES)
			{
				NrRuneDetailInfo info = Get(_kind, _level);
				if ((info.atb & ((int)GameDef.eRUNEATB.ATTACK)) != 0)
					str += NTextManager.Instance.GetText("interface", 2240);
				else if ((info.atb & ((int)GameDef.eRUNEATB.DEFENCE)) != 0)
					str += NTextManager.Instance.GetText("interface", 1582);

				str += " / ";

				if ((info.atb & ((int)GameDef.eRUNEATB.ARROWHEAD)) != 0)
					str += NTextManager.Instance.GetText("interface", 827);
				else if ((info.atb & ((int)GameDef.eRUNEATB.CIRCLE)) != 0)
					str += NTextManager.Instance.GetText("interface", 945);
				else if ((info.atb & ((int)GameDef.eRUNEATB.RHOMBUS)) != 0)
					str += NTextManager.Instance.GetText("interface", 986);
			}

			return str;
		}		
	}
}
