namespace PROTOCOL.COMMON
{
	public class STORE_PACKAGE_INFO
	{
		public int i32PackageKind;
		public byte byIsUnique;
		public int i32BuyCount;
	}
}
