namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RUNE_SET_NFY reads it.
	/// </summary>
	public class GS_RUNE_SET_NFY
	{
		public long[] rune_id = new long[6];
		public int[] rune_state = new int[6];
		public int[] rune_kind = new int[6];
		public int[] rune_level = new int[6];
		public int[] unit_kind = new int[6];
		public int[] unit_slot_num = new int[6];
	}
}
