namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_LEAVE_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_LEAVE_ACK
	{
		public int i32Result;
		public long i64PersonID;
		public char[] strCharName = new char[21];
	}
}
