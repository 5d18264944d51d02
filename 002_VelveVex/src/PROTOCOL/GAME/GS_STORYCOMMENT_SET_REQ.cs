namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_STORYCOMMENT_SET_REQ.
	/// </summary>
	public class GS_STORYCOMMENT_SET_REQ
	{
		public long CommentID;
		public long ChatID;
		public long UserID;
		public short UserLevel;
		public char[] szNickName = new char[21];
		public char[] szCommentMsg = new char[100];
	}
}
