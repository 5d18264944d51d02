namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUICKMAKECASH_ACK reads it.
	/// </summary>
	public class GS_QUICKMAKECASH_ACK
	{
		public int Result;
		public int Cash;
	}
}
