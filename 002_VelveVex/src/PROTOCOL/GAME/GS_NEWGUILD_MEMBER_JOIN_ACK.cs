namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_JOIN_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_JOIN_ACK
	{
		public int i32Result;
		public long i64PersonID_NewMember;
		public byte bApprove;
		public char[] strName_NewMember = new char[21];
		public PROTOCOL.COMMON.NEWGUILDMEMBER_INFO NewGuildMemberInfo = new PROTOCOL.COMMON.NEWGUILDMEMBER_INFO();
		public char[] strGuildName = new char[21];
		public long i64CurGuildID;
	}
}
