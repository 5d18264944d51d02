namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BF_ALLY_BUID_LIST_NFY reads it.
	/// </summary>
	public class GS_BF_ALLY_BUID_LIST_NFY
	{
	}
}
