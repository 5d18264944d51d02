namespace PROTOCOL.COMMON
{
	/// <summary>
	/// One user's nickname, an entry of the recent-battle user list.
	/// </summary>
	public class NICKNAME_INFO
	{
		public char[] NickName = new char[21];
	}
}
