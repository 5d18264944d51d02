namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PLACELEVEL_GM_SET_REQ.
	/// </summary>
	public class GS_PLACELEVEL_GM_SET_REQ
	{
		public int PALACE_LEVEL;
	}
}
