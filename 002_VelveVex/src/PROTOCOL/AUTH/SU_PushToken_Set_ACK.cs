namespace ValtaNix.AuthServer.PROTOCOL
{
	public class SU_PushToken_Set_ACK
	{
	}
}
