namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_GUILDBATTLE_RESULT_USER_INFO
	{
		public int i32GuildBattleRank;
		public long i64UID;
		public int i32Grade;
		public char[] NickName = new char[21];
		public int i32UpdateGuildLP;
	}
}
