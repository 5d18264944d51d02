namespace PROTOCOL.GAME
{
	public class GS_MAKE_HORSE_ACK
	{
		public int result;
		public long buildid;
		public long time_cur;
	}
}
