namespace PROTOCOL.GAME
{
	public class GS_ROULETTE_RESET_REQ
	{
		public long uid;
		public int type;
		public int beforeCash;
		public int afterCash;
	}
}
