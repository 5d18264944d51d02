namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_UNITUPGRADE_ACK
	{
		public int result;
		public long buildID;
		public long workID;
		public long new_completeTime;
	}
}
