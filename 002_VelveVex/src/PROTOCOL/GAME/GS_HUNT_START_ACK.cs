namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_HUNT_START_ACK reads it.
	/// </summary>
	public class GS_HUNT_START_ACK
	{
		public int groupidx;
		public int recordcount;
		public bool isWin;
	}
}
