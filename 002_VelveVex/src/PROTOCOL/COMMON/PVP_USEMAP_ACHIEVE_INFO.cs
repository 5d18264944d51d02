namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_USEMAP_ACHIEVE_INFO
	{
		public int i32UsemapKind;
		public int i32UsemapValueIdx;
		public int i32UsemapValue;
	}
}
