namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_TOURNAMENT_ISJOIN_ACK reads it.
	/// </summary>
	public class GS_PVP_TOURNAMENT_ISJOIN_ACK
	{
		public byte byIsJoin;
	}
}
