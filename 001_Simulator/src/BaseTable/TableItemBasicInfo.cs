/*
 * Loads item definitions keyed by both kind and level. SetData parses a row and turns its type
 * name into an enum value, Add packs kind and level into one long key, and Get looks that key up,
 * using level 1 when no level is given.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

namespace BaseTable {
	public class NrItemBasicInfo : ValtaNix.ISetRow {
		public int kind = 0;
		public int level = 0;
		public GameDef.eITEM_TYPE itemType;
		public string text_type_name = string.Empty;
		public string text_key_name = string.Empty;
		public string text_type_explain = string.Empty;
		public string text_key_explain = string.Empty;
		public string icon_atlas = string.Empty;
		public string icon_sprite = string.Empty;

		public void SetData(ValtaNix.NDataReader.Row row) {
			string strTmp;
			int col = 0;

			row.GetColumn(col++, out kind);
			row.GetColumn(col++, out level);
			// Column 2 is skipped; the item type name is in column 3, and the six text and icon
			// strings follow from column 4.
			col ++;
			row.GetColumn(col++, out strTmp);
			itemType = GetStringToItemType(strTmp);
			row.GetColumn(col++, out text_type_name);
			row.GetColumn(col++, out text_key_name);
			row.GetColumn(col++, out text_type_explain);
			row.GetColumn(col++, out text_key_explain);
			row.GetColumn(col++, out icon_atlas);
			row.GetColumn(col++, out icon_sprite);
		}

		public object Clone() { return this; }

		/// <summary>
		/// Unknown or differently cased names are logged and fall back to TYPE_ETC, so an
		/// unrecognised type does not stop loading; GOLD maps to TYPE_MONEY.
		/// </summary>
		public GameDef.eITEM_TYPE GetStringToItemType( string strTmp ) {
			if ( strTmp == "BOOST") {
				return GameDef.eITEM_TYPE.TYPE_BOOST;
			}
			if ( strTmp == "BOX") {
				return GameDef.eITEM_TYPE.TYPE_BOX;
			}
			if ( strTmp == "ETC") {
				return GameDef.eITEM_TYPE.TYPE_ETC;
			}
			if ( strTmp == "EXPLOIT") {
				return GameDef.eITEM_TYPE.TYPE_EXPLOIT;
			}
			if ( strTmp == "GEM") {
				return GameDef.eITEM_TYPE.TYPE_GEM;
			}
			if ( strTmp == "ITEM") {
				return GameDef.eITEM_TYPE.TYPE_ITEM;
			}
			if ( strTmp == "MATERIAL") {
				return GameDef.eITEM_TYPE.TYPE_MATERIAL;
			}
			if ( strTmp == "GOLD") {
				return GameDef.eITEM_TYPE.TYPE_MONEY;
			}
			if ( strTmp == "RUNES") {
				return GameDef.eITEM_TYPE.TYPE_RUNES;
			}
			if ( strTmp == "TICKET") {
				return GameDef.eITEM_TYPE.TYPE_TICKET;
			}
			if ( strTmp == "TIME") {
				return GameDef.eITEM_TYPE.TYPE_TIME;
			}
			if ( strTmp == "WORKER") {
				return GameDef.eITEM_TYPE.TYPE_WORKER;
			}
			if ( strTmp == "SOLDIER") {
				return GameDef.eITEM_TYPE.TYPE_SOLDIER;
			}
			if ( strTmp == "GENERAL") {
				return GameDef.eITEM_TYPE.TYPE_GENERAL;
			}

			MPLOG.LogError("[TableItemBasicInfo] {0} 타입은 없습니다.", strTmp);
			return GameDef.eITEM_TYPE.TYPE_ETC;
		}
	}



	public class TableItemBasicInfo : NrTSingleton<TableItemBasicInfo>, ValtaNix.ITable {

	Dictionary<long, NrItemBasicInfo> rune_basic_table = new Dictionary<long, NrItemBasicInfo>();

		private TableItemBasicInfo() {
			
		}

		public bool Initialize() {
			return true;
		}

		public void Clear() {
			rune_basic_table.Clear();
		}

		public void Add(ValtaNix.ISetRow isr) {
			NrItemBasicInfo info  = isr as NrItemBasicInfo;

			if (info != null) {
				AddInfo(info.kind, info.level, info);
			}
			else {
				MPLOG.LogError("TableItemBasicInfo cast error!");
			}
		}

		long MAKE_KEY(int kind, int level)
		{
			// Kind goes in the high 32 bits and level in the low 32. Casting level to uint stops a
			// negative level from sign-extending over the kind bits. Example: kind 5, level 2
			// gives (5 << 32) | 2 = 21474836482.
			long key = (long)(((long)kind) << 32) | (uint)level;
			return key;
		}

		public Dictionary<long, NrItemBasicInfo>.KeyCollection Get_KeyList()
		{
			return rune_basic_table.Keys;

		}

		public void AddInfo(int kind, int level, NrItemBasicInfo info) {
			// Adding the same kind and level twice throws from Dictionary.Add.
			rune_basic_table.Add(MAKE_KEY(kind, level), info);
		}

		/// <summary>
		/// Shorthand for the entry stored under level 1.
		/// </summary>
		public NrItemBasicInfo Get(int _kind) {
			return Get(_kind, 1);
		}

		/// <summary>
		/// Returns null when this kind and level pair was never added.
		/// </summary>
		public NrItemBasicInfo Get(int _kind, int _level) {
			long key = MAKE_KEY(_kind, _level);

			if(rune_basic_table.ContainsKey(key) == false) {
				return null;
			}

			return rune_basic_table[key];
		}
	}
}
