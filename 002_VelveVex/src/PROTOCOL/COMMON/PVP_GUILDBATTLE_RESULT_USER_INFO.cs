namespace PROTOCOL.COMMON
{
	public class PVP_GUILDBATTLE_RESULT_USER_INFO
	{
		public int i32GuildBattleRank;
		public long i64UID;
		public int i32Grade;
		public char[] NickName = new char[21];
		public int i32UpdateGuildLP;
	}
}
