namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_UNIT_TRAINING_CASH_COMPLETE_REQ.
	/// </summary>
	public class GS_UNIT_TRAINING_CASH_COMPLETE_REQ
	{
		public long buildID;
		public int cash_use;
	}
}
