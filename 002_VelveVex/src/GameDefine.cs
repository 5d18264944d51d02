namespace DEFINE
{
	/// <summary>
	/// Definitions the screens read by kind: VIP kinds are the VIPKIND keys of the VIP table.
	/// </summary>
	public class GameDefine
	{
		public enum eVipKind
		{
			/// <summary>The row after the eleven kinds TableVipInfo reads by number.</summary>
			SPECIAL_ROULETTE_GAUGE = 12,
		}
	}
}
