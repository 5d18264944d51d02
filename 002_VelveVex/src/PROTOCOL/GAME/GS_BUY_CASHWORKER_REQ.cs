namespace PROTOCOL.GAME
{
	public class GS_BUY_CASHWORKER_REQ
	{
	}
}
