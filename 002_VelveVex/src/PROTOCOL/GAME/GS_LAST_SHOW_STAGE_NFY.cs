namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_LAST_SHOW_STAGE_NFY reads it.
	/// </summary>
	public class GS_LAST_SHOW_STAGE_NFY
	{
		public int result;
		public int scene_pos;
	}
}
