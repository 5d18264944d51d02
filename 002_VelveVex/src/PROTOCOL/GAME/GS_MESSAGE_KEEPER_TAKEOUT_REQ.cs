namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_REQ.
	/// </summary>
	public class GS_MESSAGE_KEEPER_TAKEOUT_REQ
	{
		public int type;
		public bool isWin;
	}
}
