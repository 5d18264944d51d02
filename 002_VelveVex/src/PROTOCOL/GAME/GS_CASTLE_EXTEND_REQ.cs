namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CASTLE_EXTEND_REQ.
	/// </summary>
	public class GS_CASTLE_EXTEND_REQ
	{
		public long CASTLEIDX;
	}
}
