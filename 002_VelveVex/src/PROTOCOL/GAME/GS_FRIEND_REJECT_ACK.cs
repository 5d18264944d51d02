namespace PROTOCOL.GAME
{
	public class GS_FRIEND_REJECT_ACK
	{
		public long i64TargetUID;
		public int i32Result;
	}
}
