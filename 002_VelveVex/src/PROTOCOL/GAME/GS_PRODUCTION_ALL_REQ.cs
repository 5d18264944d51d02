namespace PROTOCOL.GAME
{
	public class GS_PRODUCTION_ALL_REQ
	{
	}
}
