namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_LEAGUE_NFY reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_LEAGUE_NFY
	{
		public byte byType;
		public long i64BaseTime;
		public long i64GuildBattleTime;
	}
}
