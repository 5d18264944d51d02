namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_GET_ACK
	{
		public char[] szIntroduction = new char[100];
		public long targetUID;
	}
}
