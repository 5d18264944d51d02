namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_IMMEDIATELY_COMPLETE_NFY reads it.
	/// </summary>
	public class GS_IMMEDIATELY_COMPLETE_NFY
	{
	}
}
