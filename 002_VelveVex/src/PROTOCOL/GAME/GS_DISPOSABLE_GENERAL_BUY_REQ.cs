namespace PROTOCOL.GAME
{
	public class GS_DISPOSABLE_GENERAL_BUY_REQ
	{
		public int kind;
	}
}
