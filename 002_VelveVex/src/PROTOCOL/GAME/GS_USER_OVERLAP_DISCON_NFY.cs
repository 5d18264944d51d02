namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USER_OVERLAP_DISCON_NFY reads it.
	/// </summary>
	public class GS_USER_OVERLAP_DISCON_NFY
	{
		public long uid;
	}
}
