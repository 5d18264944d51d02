namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_NEWS_GET_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_NEWS_GET_ACK
	{
		public long targetID;
		public int unreadNewsNum;
		public int num;
		public int totalNum;
	}
}
