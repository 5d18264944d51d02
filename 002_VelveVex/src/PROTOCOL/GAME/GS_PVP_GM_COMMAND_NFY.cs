namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GM_COMMAND_NFY reads it.
	/// </summary>
	public class GS_PVP_GM_COMMAND_NFY
	{
		public int CommandIDX;
		public int i32SrvFrame;
	}
}
