namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USEMAP_VALUE_PARAM_SET_ACK reads it.
	/// </summary>
	public class GS_USEMAP_VALUE_PARAM_SET_ACK
	{
		public long UserID;
	}
}
