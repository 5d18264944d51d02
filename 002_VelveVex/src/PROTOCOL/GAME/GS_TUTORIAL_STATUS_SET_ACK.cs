namespace PROTOCOL.GAME
{
	public class GS_TUTORIAL_STATUS_SET_ACK
	{
		public int value;
	}
}
