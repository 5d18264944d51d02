namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_TOTALRANK_GET_ACK
	{
		public int i32Cnt;
	}
}
