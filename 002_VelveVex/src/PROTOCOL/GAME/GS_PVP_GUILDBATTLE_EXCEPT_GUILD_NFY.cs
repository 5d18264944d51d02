namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY
	{
		public long i64GuildID;
	}
}
