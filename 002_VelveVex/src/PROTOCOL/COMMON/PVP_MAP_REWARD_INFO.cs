namespace PROTOCOL.COMMON
{
	public class PVP_MAP_REWARD_INFO
	{
		public byte byBattleType;
		public byte byIsComplete;
		public byte byRewardType;
		public int i32MapKind;
	}
}
