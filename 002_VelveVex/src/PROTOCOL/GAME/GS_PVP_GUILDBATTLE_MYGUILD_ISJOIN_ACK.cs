namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK
	{
		public byte byIsGuildJoin;
		public byte byIsExistUser;
		public byte byIsMatchedGuild;
		public char[] szEnemyGuildName = new char[21];
	}
}
