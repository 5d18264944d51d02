namespace PROTOCOL.GAME
{
	public class GS_TUTORIAL_STATUS_GET_ACK
	{
		public int value;
	}
}
