namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_PLUNDER_DROPOUT_NFY reads it.
	/// </summary>
	public class GS_PVP_PLUNDER_DROPOUT_NFY
	{
		public long UID;
		public int i32FrameSync;
	}
}
