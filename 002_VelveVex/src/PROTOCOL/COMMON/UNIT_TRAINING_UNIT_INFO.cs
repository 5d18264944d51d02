namespace PROTOCOL.COMMON
{
	public class UNIT_TRAINING_UNIT_INFO
	{
		public long buildID;
		public int unitKind;
		public int unitNum;
	}
}
