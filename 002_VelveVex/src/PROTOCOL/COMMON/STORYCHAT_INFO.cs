namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class STORYCHAT_INFO
	{
		public long i64ChatID;
		public char[] szNickName = new char[21];
		public char[] szChatMsg = new char[100];
		public short i16UserLevel;
		public long i64ChatTime;
		public short i16LikeCount;
		public short i16CommentCount;
		public long i64LatelyCommentID;
		public long i64LatelyCommentTime;
	}
}
