namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one: one member of the
	/// player's guild.
	/// </summary>
	public class NEWGUILDMEMBER_INFO
	{
		public long i64PersonID;
		public char[] strCharName = new char[21];
		public byte ui8MemberRank;
		public long i64JoinDate;
		public int i32Contribute;
		public int i32ContributeLP;
		public byte byIsSiegeBattleApply;
	}
}
