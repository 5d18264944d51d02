namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_INTRODUCTION_GET_ACK reads it.
	/// </summary>
	public class GS_INTRODUCTION_GET_ACK
	{
		public char[] szIntroduction = new char[100];
		public long targetUID;
	}
}
