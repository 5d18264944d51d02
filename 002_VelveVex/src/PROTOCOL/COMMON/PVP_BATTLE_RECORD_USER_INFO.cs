namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_BATTLE_RECORD_USER_INFO
	{
		public long UserID;
		public int TeamID;
		public char[] szGuildName = new char[21];
		public char[] NickName = new char[21];
		public int KillCount;
		public int SelectGeneralKind;
	}
}
