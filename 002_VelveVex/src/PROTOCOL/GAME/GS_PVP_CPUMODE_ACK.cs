namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_CPUMODE_ACK reads it.
	/// </summary>
	public class GS_PVP_CPUMODE_ACK
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
		public bool iscpumode;
	}
}
