namespace BaseTable
{
	public partial class NrRuneDetailInfo
	{
		public static class Define
		{
			/// <summary>
			/// The option slots of a rune (the length of param_type).
			/// </summary>
			public const int RUNE_OPTION_COUNT = 5;
		}
	}
}
