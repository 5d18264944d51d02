namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RELOGIN_DATA_SYNC_END_NFY reads it.
	/// </summary>
	public class GS_RELOGIN_DATA_SYNC_END_NFY
	{
		public int param;
	}
}
