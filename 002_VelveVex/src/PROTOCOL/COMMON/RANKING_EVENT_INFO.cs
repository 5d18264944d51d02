namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class RANKING_EVENT_INFO
	{
		public char[] szNickName = new char[21];
		public char[] szGuildName = new char[21];
		public int i32Score;
	}
}
