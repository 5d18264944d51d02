namespace PROTOCOL.GAME
{
	public class GS_TUTORIAL_STATUS_GET_REQ
	{
	}
}
