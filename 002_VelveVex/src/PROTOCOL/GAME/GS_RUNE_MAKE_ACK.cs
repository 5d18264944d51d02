namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RUNE_MAKE_ACK reads it.
	/// </summary>
	public class GS_RUNE_MAKE_ACK
	{
		public int result;
		public long[] rune_id = new long[11];
		public int[] rune_kind = new int[11];
		public int[] rune_level = new int[11];
		public int cash;
		public int exploit;
		public long item_box_buy_time;
		public int item_box_kind;
		public int[] description_rune_kind = new int[11];
		public int fix_item_kind;
	}
}
