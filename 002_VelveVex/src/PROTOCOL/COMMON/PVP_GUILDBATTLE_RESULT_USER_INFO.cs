namespace PROTOCOL.COMMON
{
	public class PVP_GUILDBATTLE_RESULT_USER_INFO
	{
		public int i32GuildBattleRank;
		public long i64UID;
		public int i32Grade;
		public int NickName;
		public int i32UpdateGuildLP;
	}
}
