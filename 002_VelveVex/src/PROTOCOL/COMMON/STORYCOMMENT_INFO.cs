namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class STORYCOMMENT_INFO
	{
		public long i64CommentID;
		public char[] szNickName = new char[21];
		public char[] szCommentMsg = new char[100];
		public long i64CommentTime;
		public short i16UserLevel;
	}
}
