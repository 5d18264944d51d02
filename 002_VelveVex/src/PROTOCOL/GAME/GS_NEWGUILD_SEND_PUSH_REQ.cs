namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_SEND_PUSH_REQ.
	/// </summary>
	public class GS_NEWGUILD_SEND_PUSH_REQ
	{
		public char[] szPushText = new char[100];
		public int useCash;
	}
}
