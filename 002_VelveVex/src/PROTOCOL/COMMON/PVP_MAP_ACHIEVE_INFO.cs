namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_MAP_ACHIEVE_INFO
	{
		public byte byBattleType;
		public int i32MapKind;
		public int i32PlayCount;
		public int i32WinCount;
	}
}
