namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_TIMESUBTRACT_BUILD_REQ.
	/// </summary>
	public class GS_TIMESUBTRACT_BUILD_REQ
	{
		public long mailID;
		public int timeSubtractType;
		public int timeSubtract;
		public long buildID;
		public long workID;
	}
}
