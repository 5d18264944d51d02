namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SIEGEGUILDBATTLE_RESULT_INFO
	{
		public long i64DefenserUID;
		public long i64AttackerUID;
		public long i64AttackerGuildID;
		public long i64DefenserGuildID;
		public char[] szDefenserNickName = new char[21];
		public int i32DailySiegeGuildBattleScore;
		public int i32DestroyPercent;
		public long i64PlunderID;
	}
}
