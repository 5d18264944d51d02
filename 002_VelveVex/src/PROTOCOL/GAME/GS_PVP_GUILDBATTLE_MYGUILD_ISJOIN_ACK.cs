namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK
	{
		public byte byIsGuildJoin;
		public byte byIsExistUser;
		public byte byIsMatchedGuild;
		public char[] szEnemyGuildName = new char[21];
	}
}
