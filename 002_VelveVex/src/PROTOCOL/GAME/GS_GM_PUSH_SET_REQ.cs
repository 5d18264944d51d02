namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GM_PUSH_SET_REQ.
	/// </summary>
	public class GS_GM_PUSH_SET_REQ
	{
		public char[] msg = new char[100];
	}
}
