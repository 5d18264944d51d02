namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_MAP_REWARD_INFO
	{
		public byte byBattleType;
		public byte byIsComplete;
		public byte byRewardType;
		public int i32MapKind;
	}
}
