namespace PROTOCOL.GAME
{
	public class GS_MAKE_HORSE_COMPLETE_NFY
	{
		public int result;
		public long buildid;
		public long time_cur;
		public int horseCnt;
		public int cash;
	}
}
