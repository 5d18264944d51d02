/*
 * Stores rune detail rows two ways: by kind alone, holding the first row loaded for each kind, and
 * by kind then level, holding every row. A second table maps an attribute bit mask to its display
 * resource.
 */
using System.Collections.Generic;
namespace BaseTable
{
    //-----------------------------------------------
    //    룬 band   ~ NrRuneInfo 와 맵핑한다.
    //-----------------------------------------------
    public class TableRuneDetail : NrTSingleton<TableRuneDetail> , ValtaNix.ITable
	{
        // ----------------------------------------
        // Members

        public Dictionary<int, NrRuneDetailInfo> _table = new Dictionary<int, NrRuneDetailInfo>();
        public Dictionary<string, ushort> atb_table = new Dictionary<string, ushort>();
        /// <summary>
        /// Kind, then level, to a rune detail entry; the first entry of each kind is also held in _table.
        /// </summary>
        Dictionary<int, Dictionary<int, NrRuneDetailInfo>> _level_table = new Dictionary<int, Dictionary<int, NrRuneDetailInfo>>();
		
		// ----------------------------------------
		// Methods
        private TableRuneDetail() {}

		public bool Initialize()
		{
			return true;
		}

        public void Clear()
		{
			_table.Clear();
            _level_table.Clear();
            atb_table.Clear();
		}
        // ITable에서 상속받는 메서드.
		public void Add(ValtaNix.ISetRow isr)
		{
            var i = isr as NrRuneDetailInfo;

            if (null != i)
                AddRuneInfoDetail(i.kind, i);
			else
				MPLOG.LogError("TableRuneDetail cast error!");
		}

        /// <summary>
        /// _table keeps the first entry of each kind; every level of a kind is kept in _level_table.
        /// </summary>
        public void AddRuneInfoDetail(int kind, NrRuneDetailInfo info)
        {
            // Load order decides the kind-only entry: rows (kind 5, level 2) then (kind 5, level
            // 1) make Get(5) return the level 2 row.
            if (!_table.ContainsKey(kind))
                _table.Add(kind, info);

            if (!_level_table.ContainsKey(info.kind))
                _level_table.Add(info.kind, new Dictionary<int, NrRuneDetailInfo>());

            // Dictionary.Add throws if a kind repeats a level. Add passes info.kind as kind, so on
            // that path both dictionaries use the same key.
            _level_table[info.kind].Add(info.level, info);
        }

        public NrRuneDetailInfo Get(int kind)
        {
            if (!_table.ContainsKey(kind))
                return null;

            return _table[kind];
        }

        public NrRuneDetailInfo Get(int kind, int level)
        {
            if (_level_table.ContainsKey(kind) == false)
                return null;

            // An unknown kind gives null, but a known kind with a missing level makes the indexer
            // throw KeyNotFoundException.
            return _level_table[kind][level];
        }

        public Dictionary<int, NrRuneDetailInfo> GetLevelTable(int kind)
        {
            if (_level_table.ContainsKey(kind) == false)
                return null;

            // Returns the inner dictionary itself, so changes made by the caller alter the stored
            // levels.
            return _level_table[kind];

        }
	}

    public class TableRuneDetail_ATB : NrTSingleton<TableRuneDetail_ATB> , ValtaNix.ITable
	{
        // ----------------------------------------
        // Members
        public Dictionary<ushort, NrRuneDetailInfo_ATB> _table = new Dictionary<ushort, NrRuneDetailInfo_ATB>();

		// ----------------------------------------
		// Methods

        private TableRuneDetail_ATB() {}

		public bool Initialize()
		{
			return true;
		}

        public void Clear()
		{
			_table.Clear();
		}

        // ITable에서 상속받는 메서드.
		public void Add(ValtaNix.ISetRow isr)
		{
            var i = isr as NrRuneDetailInfo_ATB;

            if (null != i)
                Add(i.atb, i);
			else
				MPLOG.LogError("TableRuneDetail_ATB cast error!");
		}

        public void Add(ushort atb, NrRuneDetailInfo_ATB info)
        {
            // Indexer assignment replaces any earlier row with the same mask, so the last one
            // loaded wins instead of throwing.
            _table[atb] = info;
        }

        public NrRuneDetailInfo_ATB Get(ushort atb)
        {
            // The key is the whole combined mask: a row for "SIEGE;SOLDIER" is found only with
            // both bits set, not with either bit alone.
            if (_table.ContainsKey(atb) == false)
                return null;
            return _table[atb];
        }
	}
}
