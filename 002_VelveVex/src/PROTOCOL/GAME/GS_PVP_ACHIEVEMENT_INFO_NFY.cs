namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ACHIEVEMENT_INFO_NFY reads it.
	/// </summary>
	public class GS_PVP_ACHIEVEMENT_INFO_NFY
	{
		public int Cnt;
	}
}
