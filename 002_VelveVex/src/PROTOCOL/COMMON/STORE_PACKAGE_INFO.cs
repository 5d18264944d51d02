namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class STORE_PACKAGE_INFO
	{
		public int i32PackageKind;
		public byte byIsUnique;
		public int i32BuyCount;
	}
}
