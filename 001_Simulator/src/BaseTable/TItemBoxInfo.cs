/*
 * Loads item box rows into a table keyed by kind. NrItemBoxInfo.SetData parses each row,
 * TableItemBoxInfo.Add stores it under its kind, and Get returns the row for a kind or null if
 * that kind was never added.
 */
using System.Collections.Generic;
/// <summary>
/// 아이템 박스 정보
/// </summary>
namespace BaseTable {
	public class NrItemBoxInfo : ValtaNix.ISetRow {
		public int kind = 0;
		public GameDef.eITEM_BOX _type;


		public void SetData(ValtaNix.NDataReader.Row row) {
			int col = 0;

			// Column 0 is the kind, columns 1 and 2 are skipped, and column 3 holds the box type
			// name.
			row.GetColumn(col++, out kind);
			col ++;
			col ++;

			string _str;
			row.GetColumn(col++, out _str);
			// Names must match exactly, including case; any other string leaves _type unchanged,
			// which is the enum default on a freshly created row.
			if(_str == "EXPLOIT") {
				_type = GameDef.eITEM_BOX.eITEM_BOX_EXPLOIT;
			} else if(_str == "CASH") {
				_type = GameDef.eITEM_BOX.eITEM_BOX_CASH;
			} else if(_str == "COMPOSE") {
				_type = GameDef.eITEM_BOX.eITEM_BOX_COMPOSE;
			} else if(_str == "MAIL_RUNES") {
				_type = GameDef.eITEM_BOX.eITEM_BOX_RUNES;
			} else if(_str == "MAIL_GENERAL") {
				_type = GameDef.eITEM_BOX.eITEM_BOX_GENERAL;
			}
		}

		public object Clone() { return this; }
	}

	public class TableItemBoxInfo : NrTSingleton<TableItemBoxInfo>, ValtaNix.ITable {
		Dictionary<int, NrItemBoxInfo> _table = new Dictionary<int, NrItemBoxInfo>();

		#region Init
		private TableItemBoxInfo() {
			
		}

		public bool Initialize() {
			return true;
		}

		public void Clear() {
			this._table.Clear();
		}


		public void Add(ValtaNix.ISetRow isr) {
			NrItemBoxInfo info  = isr as NrItemBoxInfo;

			if (info != null) {
				this.AddInfo(info.kind, info);
			}
			else {
				MPLOG.LogError("TableRuneStore cast error!");
			}
		}

		public void AddInfo(int kind, NrItemBoxInfo info) {
			// Dictionary.Add throws if the kind is already present, so each kind may appear only
			// once in the data.
			this._table.Add(kind, info);
		}
		#endregion
		
		public NrItemBoxInfo Get(int _kind) {
			if (this._table.ContainsKey(_kind) == false) {
				return null;
			}

			return this._table[_kind];
		}
	}
}
