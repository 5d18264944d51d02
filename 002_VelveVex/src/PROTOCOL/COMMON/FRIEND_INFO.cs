namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class FRIEND_INFO
	{
		public int i32Grade;
		public long i64FriendUID;
		public char[] szNickName = new char[21];
		public char[] szGuildName = new char[21];
		public int i32PlunderGrade;
		public int i32PVPGrade;
		public long i64LogOutTime;
		public byte byActive;
		public byte i8Application;
	}
}
