namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_INTRODUCTION_SET_ACK reads it.
	/// </summary>
	public class GS_INTRODUCTION_SET_ACK
	{
		public int result;
		public char[] szIntroduction = new char[100];
	}
}
