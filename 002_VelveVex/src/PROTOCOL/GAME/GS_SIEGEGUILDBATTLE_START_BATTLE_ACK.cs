namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_START_BATTLE_ACK reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_START_BATTLE_ACK
	{
		public int i32Result;
		public long i64BattleID;
		public long i64OffenserUID;
		public long i64DefenserUID;
		public char[] OffenserNickName = new char[21];
		public char[] DefenserNickName = new char[21];
		public int i32Frame;
	}
}
