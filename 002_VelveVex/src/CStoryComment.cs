/// <summary>
/// One comment under a story post (STORYCOMMENT_INFO from GS_STORYCOMMENT_GET_ACK, or a comment
/// the player has just written). CommentTime is the due day in seconds, as PublicMethod gives it.
/// </summary>
public class CStoryComment
{
	public long CommentID;
	public string NickName = string.Empty;
	public string CommentMsg = string.Empty;
	public long CommentTime;
	public short UserLevel;
}
