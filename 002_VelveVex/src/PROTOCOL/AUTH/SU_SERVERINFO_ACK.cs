namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Reply of the auth server, passed to AuthHandler.
	/// </summary>
	public class SU_SERVERINFO_ACK
	{
		public int serverListCount;
		public int worldListCount;
		public string serverList;
		public string worldList;
	}
}
