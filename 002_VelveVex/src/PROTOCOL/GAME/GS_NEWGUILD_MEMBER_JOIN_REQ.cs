namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_JOIN_REQ
	{
		public long i64PersonID_NewMember;
		public char[] strName_NewMember = new char[21];
		public byte bApprove;
	}
}
