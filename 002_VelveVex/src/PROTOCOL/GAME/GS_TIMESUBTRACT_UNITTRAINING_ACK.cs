namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_UNITTRAINING_ACK
	{
		public int result;
		public long buildID;
		public int beginTrainingTime_new;
		public int latestTrainingCompleted_new;
	}
}
