namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RUNE_DELETE_SET_ACK reads it.
	/// </summary>
	public class GS_RUNE_DELETE_SET_ACK
	{
		public int cash;
		public int exploit;
		public long[] rune_id = new long[6];
		public int delete_type;
	}
}
