namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_LIST_REQ.
	/// </summary>
	public class GS_NEWGUILD_LIST_REQ
	{
		public short i16CurPageNum;
		public bool sortLeagueRanking;
		public char[] strGuildName = new char[21];
		public bool onlyRecruit;
	}
}
