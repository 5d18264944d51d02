namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_QUICKSTART_ACK reads it.
	/// </summary>
	public class GS_PVP_QUICKSTART_ACK
	{
		public byte byType;
	}
}
