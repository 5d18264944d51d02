namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class NEWGUILD_BOARD_INFO
	{
		public long i64SenderID;
		public char[] SenderName = new char[21];
		public char[] szMsg = new char[100];
		public long i64Time;
		public int iType;
	}
}
