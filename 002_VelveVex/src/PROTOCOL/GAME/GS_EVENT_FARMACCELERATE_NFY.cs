namespace PROTOCOL.GAME
{
	public class GS_EVENT_FARMACCELERATE_NFY
	{
		public int count;
	}
}
