namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_START_ACK
	{
		public int result;
		public int[] conquest_target_info = new int[7];
		public long finishTime;
		public int state;
		public int step;
		public int cash;
	}
}
