namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_REPOSITION_BUILD_NFY reads it.
	/// </summary>
	public class GS_REPOSITION_BUILD_NFY
	{
		public int IsLast;
		public long BIDX;
		public int CELLX;
		public int CELLY;
	}
}
