/*
 * Carries the player's own guild summary as plain fields; the member count, applicant count and
 * member cap are shorts, and the text buffers are fixed-size char arrays.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_INFO_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_INFO_ACK
	{
		public short i16NumGuildMembers;
		public short i16NumGuildApplicants;
		public long i64GuildID;
		public char[] strGuildName = new char[21];
		public char[] strGuildMessage = new char[100];
		public int isRecruit;
		public char[] szRecruitMessage = new char[100];
		public short i16MaxMemberNum;
		public int i32DailySiegeBattleScore;
		public byte byIsSiegeBattleApply;
		/// <summary>
		/// Pairs with the same-named fields returned by GS_NEWGUILD_SEND_PUSH_ACK.
		/// </summary>
		public long sendPushTime;
		public int sendPushCount;
	}
}
