namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_LOGOUT_NFY reads it.
	/// </summary>
	public class GS_LOGOUT_NFY
	{
		public int Result;
	}
}
