namespace PROTOCOL.GAME
{
	public class GS_GAMESETTING_SET_REQ
	{
		public int[] push = new int[10];
	}
}
