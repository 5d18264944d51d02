namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_RESULT_REWARD_INFO
	{
		public int BuffExploit;
		public int reward_Exploit;
		public int reward_GuildLeaguePoint;
		public int BoostExploit;
		public int VipExploit;
		public int reward_Cash;
		public int LP;
	}
}
