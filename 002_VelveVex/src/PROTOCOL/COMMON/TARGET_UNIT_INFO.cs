namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class TARGET_UNIT_INFO
	{
		public int i32UnitKind;
		public int i32Cnt;
		public short i16Level;
		public short i16BUID;
	}
}
