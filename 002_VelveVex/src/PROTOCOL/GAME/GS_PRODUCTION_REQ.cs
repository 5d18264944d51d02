namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PRODUCTION_REQ.
	/// </summary>
	public class GS_PRODUCTION_REQ
	{
		public long BIDX;
	}
}
