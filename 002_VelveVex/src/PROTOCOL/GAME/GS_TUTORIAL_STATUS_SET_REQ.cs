namespace PROTOCOL.GAME
{
	public class GS_TUTORIAL_STATUS_SET_REQ
	{
		public int before_value;
		public int after_value;
	}
}
