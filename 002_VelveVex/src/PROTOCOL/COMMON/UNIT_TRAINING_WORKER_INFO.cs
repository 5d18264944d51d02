namespace PROTOCOL.COMMON
{
	public class UNIT_TRAINING_WORKER_INFO
	{
		public long buildID;
		public int latestTrainingCompleted;
		public long beginTrainingTime;
	}
}
