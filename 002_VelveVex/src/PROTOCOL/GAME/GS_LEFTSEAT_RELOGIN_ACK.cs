namespace PROTOCOL.GAME
{
	public class GS_LEFTSEAT_RELOGIN_ACK
	{
		public short i16MapUniq;
		public int i32Cnt;
		public byte byType;
	}
}
