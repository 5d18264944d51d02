/*
 * Loads rune store rows and keeps them by kind. Each row carries an exploit value, a cash value, a
 * cool time and a bonus tier. Get returns one row or null, and the list methods expose every
 * stored row or kind.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrRuneStore : ISetRow
	{
		public int kind;
		public int exploit;
		public int cash;
		public int coolTime;
		public int bonus_tier;

		public NrRuneStore()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;

			row.GetColumn(idx++, out kind);
			// Column 1 is skipped, so exploit is read from index 2.
			idx++;
			row.GetColumn(idx++, out exploit);
			row.GetColumn(idx++, out cash);
			row.GetColumn(idx++, out coolTime);
			row.GetColumn(idx++, out bonus_tier);
		}

		public object Clone()
		{
			return this;
		}
	}

	public class TableRuneStore : NrTSingleton<TableRuneStore>, ITable
	{
		Dictionary<int, NrRuneStore>		_table = new Dictionary<int, NrRuneStore>();
		private TableRuneStore()
		{

		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			_table.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrRuneStore info = isr as NrRuneStore;
			if (info != null)
			{
				AddInfo(info.kind, info);
			}
			else
			{
				MPLOG.LogError("TableRuneStore cast error!");
			}
		}

		public void AddInfo(int kind, NrRuneStore info)
		{
			// A repeated kind makes Dictionary.Add throw.
			_table.Add(kind, info);
		}

		public NrRuneStore Get(int _kind)
		{
			if (!_table.ContainsKey(_kind))
				return null;

			return _table[_kind];
		}
		
		/// <summary>
		/// Returns a live view of the dictionary, so later Add or Clear calls change what a held
		/// collection shows. Enumerating it while adding rows throws.
		/// </summary>
		public Dictionary<int, NrRuneStore>.ValueCollection GetList()
		{
			return _table.Values;
		}

		public Dictionary<int, NrRuneStore>.KeyCollection GetKeyList()
		{
			return _table.Keys;
		}
	}
}
