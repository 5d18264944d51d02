namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class INVITE_RECOMMEND_USER_INFO
	{
		public char[] szNickName = new char[21];
		public sbyte i8Active;
	}
}
