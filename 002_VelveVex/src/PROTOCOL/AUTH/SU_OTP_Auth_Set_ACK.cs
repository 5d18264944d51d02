namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_OTP_Auth_Set_ACK
	{
		public bool result;
		public string OTPKey;
	}
}
