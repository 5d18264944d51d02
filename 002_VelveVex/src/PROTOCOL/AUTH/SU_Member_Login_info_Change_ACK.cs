namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_Member_Login_info_Change_ACK
	{
		public int result;
	}
}
