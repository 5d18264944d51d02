namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAKE_HORSE_ACK reads it.
	/// </summary>
	public class GS_MAKE_HORSE_ACK
	{
		public int result;
		public long buildid;
		public long time_cur;
	}
}
