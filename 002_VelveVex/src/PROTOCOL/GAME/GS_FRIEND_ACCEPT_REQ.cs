namespace PROTOCOL.GAME
{
	public class GS_FRIEND_ACCEPT_REQ
	{
		public long i64TargetUID;
	}
}
