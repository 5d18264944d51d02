namespace PROTOCOL.GAME
{
	public class GS_FRIEND_ACCEPT_ACK
	{
		public int i32Result;
		public long i64TargetUID;
	}
}
