namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_UNIT_TRAINING_STOP_REQ.
	/// </summary>
	public class GS_UNIT_TRAINING_STOP_REQ
	{
		public long buildID;
	}
}
