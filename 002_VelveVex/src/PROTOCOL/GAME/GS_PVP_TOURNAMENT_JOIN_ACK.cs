namespace PROTOCOL.GAME
{
	public class GS_PVP_TOURNAMENT_JOIN_ACK
	{
		public int i32Result;
		public byte byCancel;
	}
}
