namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one: one player who
	/// applied to join the guild.
	/// </summary>
	public class NEWGUILDMEMBER_APPLICANT_INFO
	{
		public long i64PersonID;
		public char[] strCharName = new char[21];
	}
}
