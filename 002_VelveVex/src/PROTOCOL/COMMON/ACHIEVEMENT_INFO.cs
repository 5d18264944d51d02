namespace PROTOCOL.COMMON
{
	public class ACHIEVEMENT_INFO
	{
		public int i32Kind;
		public int i32Param;
		public byte ui8Step;
	}
}
