namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK
	{
		public byte byIsExistUser;
		public byte byIsMatchedGuild;
	}
}
