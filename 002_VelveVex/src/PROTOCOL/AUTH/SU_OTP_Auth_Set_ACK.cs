namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Reply of the auth server, passed to AuthHandler.
	/// </summary>
	public class SU_OTP_Auth_Set_ACK
	{
		public bool result;
		public string OTPKey;
	}
}
