namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PLUNDER_RANGKING_INFO
	{
		public long i64UserID;
		public char[] szNickName = new char[21];
		public int i32Score;
		public int i32Grade;
		public char[] szGuildName = new char[21];
	}
}
