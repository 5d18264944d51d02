namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one: one battle of a
	/// guild battle day: the player of the guild, the enemy player, and the result (GameDef.E_PVP_GUILDBATTLE_WIN).
	/// </summary>
	public class PVP_GUILDBATTLE_RESULT_BATTLE
	{
		public long i64UID;
		public char[] szNickName = new char[21];
		public char[] szEnemyNickName = new char[21];
		public byte byWin;
		public int i32UpdateGuildLP;
	}
}
