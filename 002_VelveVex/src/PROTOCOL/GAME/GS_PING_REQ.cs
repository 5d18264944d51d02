namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PING_REQ.
	/// </summary>
	public class GS_PING_REQ
	{
		public long param;
	}
}
