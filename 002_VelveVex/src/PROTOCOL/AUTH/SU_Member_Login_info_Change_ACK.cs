namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Reply of the auth server, passed to AuthHandler.
	/// </summary>
	public class SU_Member_Login_info_Change_ACK
	{
		public int result;
	}
}
