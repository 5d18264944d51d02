namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_INTRODUCTION_SET_REQ.
	/// </summary>
	public class GS_INTRODUCTION_SET_REQ
	{
		public char[] szIntroduction = new char[100];
	}
}
