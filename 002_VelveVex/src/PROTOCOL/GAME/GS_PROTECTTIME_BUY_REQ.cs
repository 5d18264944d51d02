namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PROTECTTIME_BUY_REQ.
	/// </summary>
	public class GS_PROTECTTIME_BUY_REQ
	{
		public int protecttime_day;
		public int cash_use;
	}
}
