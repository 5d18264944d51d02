namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Reply of the auth server, passed to AuthHandler.
	/// </summary>
	public class SU_LOGIN_ACK
	{
		public int resultCode;
		public long userSN;
		public string authkey;
		public int authPlatformType;
		public int lastConnectWorldID;
		public bool needClientPatch;
		public int masterlevel;
		public int extraDataLength;
		public string extraDataContext;
		public string errorMessage;
	}
}
