/*
 * Holds damage weight rows per battle type. Each row maps a source kind to multipliers against
 * target kinds, and 1 is the default when no weight is found. The siege, RTS and other
 * dictionaries share one selector, infoType, which Add, Clear and Release all use. SetInfoType
 * therefore has to be called before loading or clearing, so the work lands in the right
 * dictionary. GetDamageWeight sets infoType to the requested battle type before its lookup, and
 * that selection stays in place for later calls.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	//-------------------------------------------------
	// 데미지억제테이블
	//-------------------------------------------------
	public class NrDamageWeightInfo : ISetRow
	{
		public int	kind;
		public Dictionary<int, float> info = new Dictionary<int, float>();

		public NrDamageWeightInfo()
		{

		}

		/// <summary>
		/// Column layout: kind, a name column that is skipped, then (target kind, weight) pairs up
		/// to ColumnCount. For example, 6 columns give pairs at columns 2–3 and 4–5.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			float weight = 0;
			int dst_kind = 0;

			row.GetColumn(idx++, out kind);
			++idx; // NAME

			while (idx < row.ColumnCount)
			{
				row.GetColumn(idx++, out dst_kind);
				row.GetColumn(idx++, out weight);

				SetWeight(dst_kind, weight);
			}
		}

		/// <summary>
		/// Negative target kinds are ignored. A later pair for the same kind overwrites the earlier
		/// weight.
		/// </summary>
		private void SetWeight(int kind, float weight)
		{
			if (kind < 0)
				return;

			if (info.ContainsKey(kind) == false)
				info.Add(kind, weight);
			else
				info[kind] = weight;
		}

		/// <summary>
		/// Returns 1, a neutral multiplier, when no weight was given for the target kind.
		/// </summary>
		public float GetWeight(int kind)
		{
			if (info.ContainsKey(kind) == false)
				return 1;

			return info[kind];
		}
	};


	public class TableDamageWeight : NrTSingleton<TableDamageWeight>, ITable
	{
		/// <summary>
		/// Defaults to RTS until a SetInfoType or GetDamageWeight call changes it.
		/// </summary>
		GameDef.eBattleType infoType = GameDef.eBattleType.RTS;

		Dictionary<int, NrDamageWeightInfo> siege_table = new Dictionary<int, NrDamageWeightInfo>();
		Dictionary<int, NrDamageWeightInfo> rts_table = new Dictionary<int, NrDamageWeightInfo>();
		Dictionary<int, NrDamageWeightInfo> usemap_table = new Dictionary<int, NrDamageWeightInfo>();

		private TableDamageWeight()
		{
		}

		/// <summary>
		/// Selects by infoType: SIEGE gives siege_table, RTS gives rts_table, and every other type
		/// gives usemap_table.
		/// </summary>
		Dictionary<int, NrDamageWeightInfo> GetTable(GameDef.eBattleType type)
		{
			if (infoType == GameDef.eBattleType.SIEGE)
				return siege_table;
			else if (infoType == GameDef.eBattleType.RTS)
				return rts_table;
			else
				return usemap_table;
		}

		/// <summary>
		/// Converts the room type through GameDef.GetBattleType, so both overloads end with an
		/// eBattleType selector.
		/// </summary>
		public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			infoType = GameDef.GetBattleType(battleType);
		}

		public void SetInfoType(GameDef.eBattleType battleType)
		{
			infoType = battleType;
		}

		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// Clear and Release empty only the dictionary currently selected by infoType.
		/// </summary>
		public void Clear()
		{
			Dictionary<int, NrDamageWeightInfo> table = GetTable(infoType);
			table.Clear();
		}
		public void Release()
		{
			Dictionary<int, NrDamageWeightInfo> table = GetTable(infoType);
			table.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrDamageWeightInfo pInfo = isr as NrDamageWeightInfo;

			if (pInfo != null)
			{
				AddWeightInfo(pInfo.kind, pInfo);
			}
			else
			{
				MPLOG.LogError("NrBattlePriorityInfo cast error!");
			}
		}

		/// <summary>
		/// The first row loaded for a source kind is kept, and later rows with the same kind are
		/// ignored.
		/// </summary>
		public void AddWeightInfo(int kind, NrDamageWeightInfo info)
		{
			Dictionary<int, NrDamageWeightInfo> table = GetTable(infoType);
			if (table.ContainsKey(kind) == true)
				return;

			table.Add(kind, info);
		}

		public float GetDamageWeight(int srcKind, int dstKind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetDamageWeight(srcKind, dstKind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// Returns 1 when srcKind has no row. When the row exists but has no weight for dstKind,
		/// GetWeight also returns 1.
		/// </summary>
		public float GetDamageWeight(int srcKind, int dstKind, GameDef.eBattleType battleType)
		{
			SetInfoType(battleType);
			Dictionary<int, NrDamageWeightInfo> table = GetTable(battleType);

			if (table.ContainsKey(srcKind) == false)
				return 1;

			return table[srcKind].GetWeight(dstKind);
		}
	}

}
