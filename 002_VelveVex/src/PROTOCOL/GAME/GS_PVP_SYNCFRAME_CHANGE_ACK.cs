namespace PROTOCOL.GAME
{
	public class GS_PVP_SYNCFRAME_CHANGE_ACK
	{
		public int latencytype;
	}
}
