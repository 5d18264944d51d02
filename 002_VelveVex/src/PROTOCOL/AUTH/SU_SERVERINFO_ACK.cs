namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_SERVERINFO_ACK
	{
		public int serverListCount;
		public int worldListCount;
		public string serverList;
		public string worldList;
	}
}
