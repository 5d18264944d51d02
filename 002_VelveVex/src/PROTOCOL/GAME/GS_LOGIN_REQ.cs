namespace PROTOCOL.GAME
{
	public class GS_LOGIN_REQ
	{
		public char[] ID = new char[64];
		public long UserSN;
		public int PlatformType;
		public char[] Authkey = new char[64];
		public char[] DeviceToken = new char[256];
	}
}
