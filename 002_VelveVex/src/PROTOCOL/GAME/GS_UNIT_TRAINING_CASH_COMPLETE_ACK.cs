namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_TRAINING_CASH_COMPLETE_ACK reads it.
	/// </summary>
	public class GS_UNIT_TRAINING_CASH_COMPLETE_ACK
	{
		public long buildID;
		public long latestTrainingCompleted;
		public long beginTrainingTime;
		public int[] unitKind_training = new int[30];
		public int[] unitNum_training = new int[30];
		public int unitNum;
		public int cash;
	}
}
