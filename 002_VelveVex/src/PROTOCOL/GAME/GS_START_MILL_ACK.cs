namespace PROTOCOL.GAME
{
	public class GS_START_MILL_ACK
	{
		public int result;
		public long buildid;
		public long time_cur;
	}
}
