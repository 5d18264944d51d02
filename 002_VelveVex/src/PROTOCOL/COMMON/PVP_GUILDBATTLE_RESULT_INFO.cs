namespace PROTOCOL.COMMON
{
	public class PVP_GUILDBATTLE_RESULT_INFO
	{
		public long i64GuildID;
		public int i32TotalWinCount;
		public int i32TotalUpdateGuildLP;
	}
}
