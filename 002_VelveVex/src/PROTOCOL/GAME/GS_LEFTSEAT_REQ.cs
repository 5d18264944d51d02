namespace PROTOCOL.GAME
{
	public class GS_LEFTSEAT_REQ
	{
		public int Isleftseat;
	}
}
