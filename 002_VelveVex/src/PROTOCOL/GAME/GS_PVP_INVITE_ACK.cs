namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_INVITE_ACK reads it.
	/// </summary>
	public class GS_PVP_INVITE_ACK
	{
		public long i64SendUID;
		public int InviteFlag;
		public char[] RecvNick = new char[21];
		public char[] Password = new char[21];
		public char[] SendNick = new char[21];
		public int i32RoomID;
	}
}
