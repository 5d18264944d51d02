namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_TRAINING_START_ACK reads it.
	/// </summary>
	public class GS_UNIT_TRAINING_START_ACK
	{
		public int result;
		public long buildID;
		public int gold;
		public int horse;
		public long latestTrainingCompleted;
		public long beginTrainingTime;
		public int[] unitkind = new int[30];
		public int[] unitnum = new int[30];
	}
}
