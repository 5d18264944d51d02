namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SIEGEGUILDBATTL_BATTLE_INFO
	{
		public long i64BattleID;
		public long i64OffenserUID;
		public long i64DefenserUID;
		public char[] szOffenserNickName = new char[21];
		public char[] szDefenserNickName = new char[21];
	}
}
