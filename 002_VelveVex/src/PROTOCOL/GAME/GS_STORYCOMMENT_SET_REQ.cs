namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_SET_REQ
	{
		public long CommentID;
		public int ChatID;
		public long UserID;
		public int UserLevel;
		public char[] szNickName = new char[21];
		public char[] szCommentMsg = new char[100];
	}
}
