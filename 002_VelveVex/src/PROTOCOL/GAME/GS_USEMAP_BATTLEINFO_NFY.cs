namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USEMAP_BATTLEINFO_NFY reads it.
	/// </summary>
	public class GS_USEMAP_BATTLEINFO_NFY
	{
	}
}
