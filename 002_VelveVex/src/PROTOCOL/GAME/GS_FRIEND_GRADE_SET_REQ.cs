namespace PROTOCOL.GAME
{
	public class GS_FRIEND_GRADE_SET_REQ
	{
		public long i64FriendUID;
		public int i32Grade;
		public byte byApplication;
	}
}
