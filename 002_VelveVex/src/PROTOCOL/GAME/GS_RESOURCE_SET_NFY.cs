namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RESOURCE_SET_NFY reads it.
	/// </summary>
	public class GS_RESOURCE_SET_NFY
	{
	}
}
