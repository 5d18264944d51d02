/*
 * Carries one guild's details as public fields with no logic; its char arrays are allocated at
 * fixed sizes, 21 for the two names and 100 for the two messages.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_DETAILINFO_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_DETAILINFO_ACK
	{
		public long i64GuildID;
		public short i16Level;
		public long i64Exp;
		public char[] strGuildName = new char[21];
		public char[] strMasterName = new char[21];
		public short i16CurMemberNum;
		public short i16MaxMemberNum;
		public int i32Point;
		public int leaguePoint;
		public short i16Rank;
		public int leagueRanking;
		public char[] strGuildMessage = new char[100];
		public char[] szRecruitMessage = new char[100];
		/// <summary>
		/// An int here, while GS_NEWGUILD_UPDATE_REQ sends the same flag as a byte.
		/// </summary>
		public int isRecruit;
	}
}
