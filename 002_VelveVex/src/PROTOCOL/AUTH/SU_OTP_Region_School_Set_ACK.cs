namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Reply of the auth server, passed to AuthHandler.
	/// </summary>
	public class SU_OTP_Region_School_Set_ACK
	{
		public bool result;
		public string OTPKey;
	}
}
