namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PROTECTTIME_BUY_ACK reads it.
	/// </summary>
	public class GS_PROTECTTIME_BUY_ACK
	{
		public int Result;
		public long protecttime_new;
		public int cash_cur;
		public int i32ProtectTimeDay;
	}
}
