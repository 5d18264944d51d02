namespace PROTOCOL.GAME
{
	public class GS_FRIEND_USER_SEARCH_ACK
	{
		public int i32Result;
	}
}
