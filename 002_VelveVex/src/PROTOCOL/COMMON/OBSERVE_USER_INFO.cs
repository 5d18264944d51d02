namespace PROTOCOL.COMMON
{
	public class OBSERVE_USER_INFO
	{
		public int i32UsersTeamID;
		public long i64UID;
		public char[] NickName = new char[21];
	}
}
