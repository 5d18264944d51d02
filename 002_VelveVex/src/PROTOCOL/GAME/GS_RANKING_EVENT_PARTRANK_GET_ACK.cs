namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_EVENT_PARTRANK_GET_ACK reads it.
	/// </summary>
	public class GS_RANKING_EVENT_PARTRANK_GET_ACK
	{
		public byte byStart;
		public long i64EventTime;
		public int i32Cnt;
		public byte byEnd;
	}
}
