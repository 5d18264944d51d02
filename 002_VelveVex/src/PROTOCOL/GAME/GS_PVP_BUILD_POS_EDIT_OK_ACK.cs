namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_BUILD_POS_EDIT_OK_ACK reads it.
	/// </summary>
	public class GS_PVP_BUILD_POS_EDIT_OK_ACK
	{
		public int Result;
	}
}
