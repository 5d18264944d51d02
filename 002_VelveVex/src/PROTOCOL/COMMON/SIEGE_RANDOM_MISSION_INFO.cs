namespace PROTOCOL.COMMON
{
	public class SIEGE_RANDOM_MISSION_INFO
	{
		public int i32Kind;
		public int i32Value;
	}
}
