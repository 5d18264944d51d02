namespace PROTOCOL.GAME
{
	public class GS_GAMESETTING_SET_REQ
	{
		public byte[] push = new byte[8];
	}
}
