namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class SELECT_BOX_INFO
	{
		public long i64BoxID;
		public char[] szBoxType = new char[21];
		public int i32DestroyPercent;
		public byte byIsGet;
		public int i32RewardValue;
		public int i32ItemKind;
		public int i32ItemLevel;
		public int i32BoxGroup;
		public int i32UnitExp_VipBonus;
	}
}
