namespace PROTOCOL.GAME
{
	public class GS_FRIEND_REJECT_REQ
	{
		public long i64TargetUID;
	}
}
