namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class NEWGUILD_LIST_INFO
	{
		public long i64GuildID;
		public char[] strGuildName = new char[21];
		public short i16CurGuildNum;
		public short i16Rank;
		public int leagueRank;
		public int i32Point;
		public int leaguePoint;
		public int isRecruit;
	}
}
