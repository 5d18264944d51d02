namespace BaseTable
{
	/// <summary>
	/// The magic rows by kind, one table per battle type (siege, RTS, custom map).
	/// </summary>
	public class TableMagicInfo : NrBattleTypeTable<TableMagicInfo, NrMagicInfo>
	{
		private TableMagicInfo()
		{
		}

		protected override int KindOf(NrMagicInfo info)
		{
			return info.MAGICKIND;
		}

		public NrMagicInfo Get(int kind, GameDef.eBattleType type)
		{
			return Find(kind, type);
		}

		public NrMagicInfo Get(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(kind, GameDef.GetBattleType(battleType));
		}
	}
}
