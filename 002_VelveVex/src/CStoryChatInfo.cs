/// <summary>
/// One story board post as the board shows it: who wrote it and when, its text, its likes and
/// comments, and when it was last commented on.
/// </summary>
public class CStoryChatInfo
{
	public long ChatID;
	public string NickName = string.Empty;
	public string ChatMsg = string.Empty;
	public short UserLevel;
	public long ChatTime;
	public short LikeCount;
	public short CommentCount;
	public long LatelyCommentID;
	public long LatelyCommentTime;
}
