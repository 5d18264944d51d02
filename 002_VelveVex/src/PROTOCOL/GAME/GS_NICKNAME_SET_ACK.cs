namespace PROTOCOL.GAME
{
	public class GS_NICKNAME_SET_ACK
	{
		public int Result;
		public char[] NickName = new char[21];
	}
}
