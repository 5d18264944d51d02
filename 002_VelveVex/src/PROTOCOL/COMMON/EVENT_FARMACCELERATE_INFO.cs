namespace PROTOCOL.COMMON
{
	public class EVENT_FARMACCELERATE_INFO
	{
		public long endTime;
		public int rate;
		public long startTime;
	}
}
