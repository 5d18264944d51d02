namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one: one of the best
	/// battles of the guild battle league: the winner, the loser and their guilds.
	/// </summary>
	public class PVP_GUILDBATTLE_BESTMATCH_INFO
	{
		public char[] szWinnerName = new char[21];
		public char[] szWinnerGuildName = new char[21];
		public char[] szLoserName = new char[21];
		public char[] szLoserGuildName = new char[21];
		public int i32Score;
	}
}
