namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_START_BATTLE_REQ
	{
		public long i64OffenserUID;
		public long i64DefenserUID;
		public char[] OffenserNickName = new char[21];
		public char[] DefenserNickName = new char[21];
		public int i32Frame;
	}
}
