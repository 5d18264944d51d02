namespace PROTOCOL.GAME
{
	public class GS_RUNE_BUY_TIME_GET_NFY
	{
		public int cnt;
	}
}
