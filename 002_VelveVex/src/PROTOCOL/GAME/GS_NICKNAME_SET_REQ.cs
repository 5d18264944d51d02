namespace PROTOCOL.GAME
{
	public class GS_NICKNAME_SET_REQ
	{
		public char[] NickName = new char[21];
	}
}
