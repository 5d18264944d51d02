namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Reply of the auth server, passed to AuthHandler.
	/// </summary>
	public class SU_Board_PGList_ACK
	{
		public bool notice;
		public bool eventNews;
	}
}
