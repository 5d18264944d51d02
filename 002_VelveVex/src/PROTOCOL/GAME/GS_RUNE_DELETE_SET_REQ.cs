namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RUNE_DELETE_SET_REQ.
	/// </summary>
	public class GS_RUNE_DELETE_SET_REQ
	{
		public int delete_type;
		public long[] rune_id = new long[6];
	}
}
