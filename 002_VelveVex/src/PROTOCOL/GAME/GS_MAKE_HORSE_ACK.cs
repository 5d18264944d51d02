namespace PROTOCOL.GAME
{
	public class GS_MAKE_HORSE_ACK
	{
		public int result;
		public int buildid;
		public int time_cur;
	}
}
