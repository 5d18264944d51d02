namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUICKMAKE_ACK reads it.
	/// </summary>
	public class GS_QUICKMAKE_ACK
	{
		public int Cnt;
	}
}
