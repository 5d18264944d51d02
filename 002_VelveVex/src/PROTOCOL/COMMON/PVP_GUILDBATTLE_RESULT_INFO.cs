namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_GUILDBATTLE_RESULT_INFO
	{
		public long i64GuildID;
		public int i32TotalWinCount;
		public int i32TotalUpdateGuildLP;
	}
}
