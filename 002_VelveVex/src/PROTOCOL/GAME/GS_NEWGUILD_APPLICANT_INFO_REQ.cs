namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_APPLICANT_INFO_REQ
	{
		public long applicantGuildID;
		public char[] applicantGuildName = new char[21];
	}
}
