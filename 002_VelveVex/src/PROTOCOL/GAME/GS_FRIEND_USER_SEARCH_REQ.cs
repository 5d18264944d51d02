namespace PROTOCOL.GAME
{
	public class GS_FRIEND_USER_SEARCH_REQ
	{
		public char[] szNickName = new char[21];
	}
}
