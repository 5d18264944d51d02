namespace BaseTable
{
	public partial class NrUnitInfo
	{
		/// <summary>
		/// Unit kinds that start with their own behaviour (the same numbers as GameDef's
		/// KIND_BEACON and KIND_WATCHTOWER; the monkey commander is the monster kind after
		/// KIND_HAWK).
		/// </summary>
		public static class eInitType
		{
			public const int BEACON				= 19;
			public const int WATCH_TOWER		= 1000;
			public const int MONKEY_COMMANDER	= 6011;
		}
	}
}
