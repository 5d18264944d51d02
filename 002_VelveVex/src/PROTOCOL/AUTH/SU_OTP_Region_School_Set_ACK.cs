namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_OTP_Region_School_Set_ACK
	{
		public bool result;
		public string OTPKey;
	}
}
