namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class EVENT_PACKAGE_GOODS_INFO
	{
		public long EXPIRE_DATE;
		public int CASHKIND;
	}
}
