namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_APPLY_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_APPLY_ACK
	{
		public char[] strGuildName = new char[21];
		public int i32Result;
		public PROTOCOL.COMMON.NEWGUILDMEMBER_APPLICANT_INFO ApplicantInfo = new PROTOCOL.COMMON.NEWGUILDMEMBER_APPLICANT_INFO();
	}
}
