namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_UNIT_TRAINING_START_REQ.
	/// </summary>
	public class GS_UNIT_TRAINING_START_REQ
	{
		public long buildID;
		public int[] unitkind = new int[30];
		public int[] unitnum = new int[30];
	}
}
