namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NICKNAME_SET_REQ.
	/// </summary>
	public class GS_NICKNAME_SET_REQ
	{
		public char[] NickName = new char[21];
	}
}
