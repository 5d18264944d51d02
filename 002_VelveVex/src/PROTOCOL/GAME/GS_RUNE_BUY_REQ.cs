namespace PROTOCOL.GAME
{
	public class GS_RUNE_BUY_REQ
	{
		public int kind;
	}
}
