namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_SEND_PUSH_REQ
	{
		public char[] szPushText = new char[100];
		public int useCash;
	}
}
