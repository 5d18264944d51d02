namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_HASHKEY_FAILED_NFY reads it.
	/// </summary>
	public class GS_PVP_HASHKEY_FAILED_NFY
	{
		public int serverframe;
		public long failed_uid;
	}
}
