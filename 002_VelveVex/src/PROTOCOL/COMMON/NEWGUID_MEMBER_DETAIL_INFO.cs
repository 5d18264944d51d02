namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class NEWGUID_MEMBER_DETAIL_INFO
	{
		public int pvpGrade;
		public int siezeScore;
		public int pvpScore;
		public int siezeGrade;
		public long i64PersonID;
	}
}
