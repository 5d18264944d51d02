namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_INVITE_REFUSE_REQ.
	/// </summary>
	public class GS_PVP_INVITE_REFUSE_REQ
	{
		public long i64SendUID;
		public char[] SendNick = new char[21];
		public char[] RecvNick = new char[21];
	}
}
