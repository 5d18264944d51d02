namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_EVENT_RANKNG_GET_ACK reads it.
	/// </summary>
	public class GS_RANKING_EVENT_RANKNG_GET_ACK
	{
		public int i32DailyRanking;
		public int i32WeekRanking;
	}
}
