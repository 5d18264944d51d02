namespace PROTOCOL.GAME
{
	public class GS_FRIEND_APPLICATION_SET_REQ
	{
		public long i64TargetUID;
	}
}
