namespace PROTOCOL.COMMON
{
	public class EVENT_INFO
	{
		public char[] EventCode = new char[21];
		public long EndTime;
		public long StartTime;
		public long EventIdx;
	}
}
