namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NICKNAME_SET_ACK reads it.
	/// </summary>
	public class GS_NICKNAME_SET_ACK
	{
		public int Result;
		public char[] NickName = new char[21];
	}
}
