namespace PROTOCOL.GAME
{
	public class GS_RANKING_ACK
	{
		public int page;
		public int num;
	}
}
