namespace PROTOCOL.GAME
{
	public class GS_HUNT_START_ACK
	{
		public long groupidx;
		public int recordcount;
		public int isWin;
	}
}
