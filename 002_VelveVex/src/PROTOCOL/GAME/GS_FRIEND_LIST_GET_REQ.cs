namespace PROTOCOL.GAME
{
	public class GS_FRIEND_LIST_GET_REQ
	{
		public int i32Type;
	}
}
