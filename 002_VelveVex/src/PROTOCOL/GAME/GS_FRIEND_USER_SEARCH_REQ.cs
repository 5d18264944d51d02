namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_FRIEND_USER_SEARCH_REQ.
	/// </summary>
	public class GS_FRIEND_USER_SEARCH_REQ
	{
		public char[] szNickName = new char[21];
	}
}
