namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_COMMUNITYSRV_DOWN_NFY reads it.
	/// </summary>
	public class GS_COMMUNITYSRV_DOWN_NFY
	{
		public int param;
	}
}
