namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RUNE_SET_REQ.
	/// </summary>
	public class GS_RUNE_SET_REQ
	{
		public long[] rune_id = new long[6];
		public int[] rune_state = new int[6];
		public int[] unit_kind = new int[6];
		public int[] unit_slot_num = new int[6];
	}
}
