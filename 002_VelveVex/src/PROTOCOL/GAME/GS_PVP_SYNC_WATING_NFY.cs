namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_SYNC_WATING_NFY reads it.
	/// </summary>
	public class GS_PVP_SYNC_WATING_NFY
	{
		public long UID;
		public int accumulate_sec;
	}
}
