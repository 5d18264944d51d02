namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FRIEND_GRADE_SET_ACK reads it.
	/// </summary>
	public class GS_FRIEND_GRADE_SET_ACK
	{
		public int i32Result;
		public int i32Grade;
		public long i64FriendUID;
	}
}
