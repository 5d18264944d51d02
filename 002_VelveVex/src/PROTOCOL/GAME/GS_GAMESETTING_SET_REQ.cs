namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GAMESETTING_SET_REQ.
	/// </summary>
	public class GS_GAMESETTING_SET_REQ
	{
		public byte[] push = new byte[8];
	}
}
