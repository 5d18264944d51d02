namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY reads it.
	/// </summary>
	public class GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY
	{
		public int result;
	}
}
