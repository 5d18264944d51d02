namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_LOGIN_REQ.
	/// </summary>
	public class GS_LOGIN_REQ
	{
		public char[] ID = new char[64];
		public long UserSN;
		public int PlatformType;
		public char[] Authkey = new char[64];
		public char[] DeviceToken = new char[256];
	}
}
