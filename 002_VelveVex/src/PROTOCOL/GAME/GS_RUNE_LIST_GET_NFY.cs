namespace PROTOCOL.GAME
{
	public class GS_RUNE_LIST_GET_NFY
	{
		public int cnt;
	}
}
