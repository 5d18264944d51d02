namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_GUILDBATTLE_JOINUSER_INFO
	{
		public int i32MMR;
		public char[] NickName = new char[21];
		public int i32Grade;
		public int i32Index;
		public long i64UID;
	}
}
