namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class OBSERVE_USER_INFO
	{
		public int i32UsersTeamID;
		public long i64UID;
		public char[] NickName = new char[21];
	}
}
