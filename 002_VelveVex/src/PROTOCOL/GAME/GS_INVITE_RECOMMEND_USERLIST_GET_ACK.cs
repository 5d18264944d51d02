namespace PROTOCOL.GAME
{
	public class GS_INVITE_RECOMMEND_USERLIST_GET_ACK
	{
		public int i32Result;
		public int i32Count;
	}
}
