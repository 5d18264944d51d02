namespace PROTOCOL.GAME
{
	public class GS_FRIEND_LIST_GET_ACK
	{
		public int i32Cnt;
		public int i32Type;
	}
}
