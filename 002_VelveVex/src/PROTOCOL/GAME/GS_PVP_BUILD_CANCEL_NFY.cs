namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_BUILD_CANCEL_NFY reads it.
	/// </summary>
	public class GS_PVP_BUILD_CANCEL_NFY
	{
		public int Type;
		public int i32SrvFrame;
		public int i32TechKind;
		public long i64BuildID;
	}
}
