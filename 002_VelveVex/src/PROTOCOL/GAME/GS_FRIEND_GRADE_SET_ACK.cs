namespace PROTOCOL.GAME
{
	public class GS_FRIEND_GRADE_SET_ACK
	{
		public int i32Result;
		public int i32Grade;
		public long i64FriendUID;
	}
}
