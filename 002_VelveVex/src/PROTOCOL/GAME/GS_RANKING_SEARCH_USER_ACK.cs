namespace PROTOCOL.GAME
{
	public class GS_RANKING_SEARCH_USER_ACK
	{
		public int num;
		public char[] searchusername = new char[21];
	}
}
