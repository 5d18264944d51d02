namespace PROTOCOL.COMMON
{
	public class SIEGEGUILDBATTLE_RESULT_INFO
	{
		public long i64DefenserUID;
		public long i64AttackerUID;
	}
}
