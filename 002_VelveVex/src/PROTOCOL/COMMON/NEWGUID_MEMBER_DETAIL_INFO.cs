namespace PROTOCOL.COMMON
{
	public class NEWGUID_MEMBER_DETAIL_INFO
	{
		public int pvpGrade;
		public int siezeScore;
		public int pvpScore;
		public int siezeGrade;
	}
}
