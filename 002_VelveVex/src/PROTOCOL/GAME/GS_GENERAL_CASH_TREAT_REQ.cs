namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_GENERAL_CASH_TREAT_REQ.
	/// </summary>
	public class GS_GENERAL_CASH_TREAT_REQ
	{
		public int kind;
		public int cash_subtract;
	}
}
