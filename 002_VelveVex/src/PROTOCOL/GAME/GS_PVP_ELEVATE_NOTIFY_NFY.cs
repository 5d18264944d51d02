namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_ELEVATE_NOTIFY_NFY reads it.
	/// </summary>
	public class GS_PVP_ELEVATE_NOTIFY_NFY
	{
		public int i16grade;
		public int byelevatestatus;
		public int byelevatetotalcnt;
		public int byelevatewincount;
	}
}
