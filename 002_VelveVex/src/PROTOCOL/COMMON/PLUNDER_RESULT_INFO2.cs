namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PLUNDER_RESULT_INFO2
	{
		public long UserID_Attack;
		public long AttackTime;
		public int winGold_Attack;
		public int winGold_Defense;
		public int DestroyPercent;
		public int rankinggroup_attack;
		public int rankinggroup_defense;
		public char[] szID_Attack = new char[21];
		public char[] szID_Defense = new char[21];
		public int winScore_Attack;
		public int winScore_Defense;
		public long UserID_Defense;
		public char[] AttackDate = new char[21];
		public long PlunderID;
		public char[] szGuildName_attack = new char[21];
		public char[] szGuildName_defense = new char[21];
		public int IsRevenge;
		public int IsReplay;
	}
}
