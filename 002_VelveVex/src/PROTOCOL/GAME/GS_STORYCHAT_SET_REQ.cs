namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_STORYCHAT_SET_REQ.
	/// </summary>
	public class GS_STORYCHAT_SET_REQ
	{
		public long UID;
		public long ChatID;
		public short UserLevel;
		public char[] szNickName = new char[21];
		public char[] szCharMsg = new char[100];
	}
}
