namespace PROTOCOL.GAME
{
	public class GS_FRIEND_APPLICATION_SET_ACK
	{
		public int i32Result;
	}
}
