namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_RESET_SET_NFY reads it.
	/// </summary>
	public class GS_PLUNDER_RESET_SET_NFY
	{
		public int dummy;
	}
}
