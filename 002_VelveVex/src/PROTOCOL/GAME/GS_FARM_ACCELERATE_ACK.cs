namespace PROTOCOL.GAME
{
	public class GS_FARM_ACCELERATE_ACK
	{
		public int result;
		public int cash;
		public long buildID;
		public int accelerateEnd;
		public int accelerateStart;
	}
}
