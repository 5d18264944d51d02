namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_START_MILL_ACK reads it.
	/// </summary>
	public class GS_START_MILL_ACK
	{
		public int result;
		public long buildid;
		public long time_cur;
	}
}
