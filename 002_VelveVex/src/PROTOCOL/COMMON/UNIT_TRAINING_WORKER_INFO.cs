namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class UNIT_TRAINING_WORKER_INFO
	{
		public long buildID;
		public long latestTrainingCompleted;
		public long beginTrainingTime;
	}
}
