/// <summary>
/// The story post whose comments are shown on the friend board: its writer, text, time and
/// counts. LatelyCommentID is the newest comment's ID; a new comment is numbered one past it.
/// </summary>
public class CStoryComment_OwnerInfo
{
	public long ChatID;
	public string NickName = string.Empty;
	public string ChatMsg = string.Empty;
	public long ChatTime;
	public short LikeCount;
	public short CommentCount;
	public long LatelyCommentID;
}
