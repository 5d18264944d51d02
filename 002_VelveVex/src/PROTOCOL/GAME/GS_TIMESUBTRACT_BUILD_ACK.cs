namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TIMESUBTRACT_BUILD_ACK reads it.
	/// </summary>
	public class GS_TIMESUBTRACT_BUILD_ACK
	{
		public int result;
		public long buildID;
		public long workID;
		public long new_completeTime;
	}
}
