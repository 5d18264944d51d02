namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_NEWS_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_NEWS_LIST_GET_ACK
	{
		public int count;
		public long baseTime;
		public int rewardCount;
	}
}
