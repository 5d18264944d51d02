namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_SET_ACK
	{
		public int result;
		public char[] szIntroduction = new char[100];
	}
}
