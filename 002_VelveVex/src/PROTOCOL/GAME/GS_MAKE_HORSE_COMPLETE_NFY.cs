namespace PROTOCOL.GAME
{
	public class GS_MAKE_HORSE_COMPLETE_NFY
	{
		public int result;
		public int buildid;
		public int time_cur;
		public int horseCnt;
		public int cash;
	}
}
