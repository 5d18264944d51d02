namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_INIT_SETTING_NFY reads it.
	/// </summary>
	public class GS_INIT_SETTING_NFY
	{
		public int battle_frame_ms;
		public int persyncframe;
	}
}
