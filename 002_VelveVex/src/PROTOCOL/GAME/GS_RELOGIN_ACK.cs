namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_ACK
	{
		public PROTOCOL.eLOGIN_RESULT Result;
	}
}
