namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one: one match of the guild
	/// battle league, between guild A and guild B, with the wins of each.
	/// </summary>
	public class PVP_GUILDBATTLE_LEAGUETABLE_INFO
	{
		public long i64BaseTime;
		public long i64GuildID_A;
		public char[] szGuildName_A = new char[21];
		public int i32WinCount_A;
		public long i64GuildID_B;
		public char[] szGuildName_B = new char[21];
		public int i32WinCount_B;
	}
}
