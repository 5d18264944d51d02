namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_APPLICANT_INFO_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_APPLICANT_INFO_ACK
	{
		public long i64BeforeApplicantGuildID;
		public char[] strBeforeApplicantGuildName = new char[21];
		public char[] applicantGuildName = new char[21];
		public long applicantGuildID;
	}
}
