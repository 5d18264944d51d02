namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_SET_REQ
	{
		public char[] szIntroduction = new char[100];
	}
}
