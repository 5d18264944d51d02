namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY reads it.
	/// </summary>
	public class GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY
	{
		public long LastCommentID;
	}
}
