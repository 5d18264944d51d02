namespace PROTOCOL.COMMON
{
	public class CONQUEST_TARGET_INFO
	{
		public int order;
		public int destroy_percent;
		public int userID;
	}
}
