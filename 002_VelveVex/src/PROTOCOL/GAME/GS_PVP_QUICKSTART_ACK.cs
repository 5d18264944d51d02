namespace PROTOCOL.GAME
{
	public class GS_PVP_QUICKSTART_ACK
	{
		public byte byType;
	}
}
