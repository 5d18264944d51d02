namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RANKING_UPDATED_NFY reads it.
	/// </summary>
	public class GS_RANKING_UPDATED_NFY
	{
	}
}
