namespace PROTOCOL.GAME
{
	public class GS_ROULETTE_CHECK_NFY
	{
		public int type;
		public long uid;
	}
}
