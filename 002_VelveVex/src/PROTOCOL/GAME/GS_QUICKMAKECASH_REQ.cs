namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKECASH_REQ
	{
		public char[] PW = new char[21];
	}
}
