namespace PROTOCOL.GAME
{
	public class GS_LEFTSEAT_RELOGIN_REQ
	{
		public byte byType;
	}
}
