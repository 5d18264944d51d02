namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_LIST_REQ
	{
		public short i16CurPageNum;
		public bool sortLeagueRanking;
		public char[] strGuildName = new char[21];
		public bool onlyRecruit;
	}
}
