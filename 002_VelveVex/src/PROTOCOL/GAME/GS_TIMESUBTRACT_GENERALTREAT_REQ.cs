namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_TIMESUBTRACT_GENERALTREAT_REQ.
	/// </summary>
	public class GS_TIMESUBTRACT_GENERALTREAT_REQ
	{
		public long mailID;
		public int timeSubtractType;
		public int timeSubtract;
		public int generalKind;
	}
}
