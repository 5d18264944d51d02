namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_APPLICANT_INFO_ACK
	{
		public long i64BeforeApplicantGuildID;
		public char[] strBeforeApplicantGuildName = new char[21];
		public char[] applicantGuildName = new char[21];
		public long applicantGuildID;
	}
}
