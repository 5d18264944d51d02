namespace BaseTable
{
	/// <summary>
	/// The battle priority rows by attacker kind, one table per battle type (siege, RTS, custom map).
	/// </summary>
	public class TableBattlePriority : NrBattleTypeTable<TableBattlePriority, NrBattlePriorityInfo>
	{
		private TableBattlePriority()
		{
		}

		protected override int KindOf(NrBattlePriorityInfo info)
		{
			return info.kind;
		}

		public NrBattlePriorityInfo GetPriorityInfo(int kind, GameDef.eBattleType type)
		{
			return Find(kind, type);
		}

		public NrBattlePriorityInfo GetPriorityInfo(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetPriorityInfo(kind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// How much an attacker of srcKind prefers a target of dstKind; 0 when either has no row.
		/// </summary>
		public int GetPriority(int srcKind, int dstKind, Simulator.SimBattleRoom.eType battleType)
		{
			NrBattlePriorityInfo info = GetPriorityInfo(srcKind, battleType);
			if (info == null)
				return 0;

			return info.GetPriority(dstKind);
		}
	}
}
