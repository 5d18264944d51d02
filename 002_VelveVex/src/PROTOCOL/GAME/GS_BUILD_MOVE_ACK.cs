namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BUILD_MOVE_ACK reads it.
	/// </summary>
	public class GS_BUILD_MOVE_ACK
	{
		public int Result;
		public long BIDX;
		public int Target_Cell_X;
		public int Target_Cell_Y;
	}
}
