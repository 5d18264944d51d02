namespace PROTOCOL.GAME
{
	public class GS_PVP_SYNCFRAME_CHANGE_REQ
	{
		public byte byType;
	}
}
