namespace PROTOCOL.GAME
{
	public class GS_FARM_ACCELERATE_ACK
	{
		public int result;
		public int cash;
		public int buildID;
		public int accelerateEnd;
		public int accelerateStart;
	}
}
