namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKE_REQ
	{
		public char[] PW = new char[21];
		public int level;
	}
}
