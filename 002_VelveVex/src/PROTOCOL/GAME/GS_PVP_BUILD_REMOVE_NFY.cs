namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_BUILD_REMOVE_NFY reads it.
	/// </summary>
	public class GS_PVP_BUILD_REMOVE_NFY
	{
		public int i32SrvFrame;
		public int Type;
		public int i32BuildID;
	}
}
