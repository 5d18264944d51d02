namespace PROTOCOL.COMMON
{
	public class EVENT_PACKAGE_GOODS_INFO
	{
		public long EXPIRE_DATE;
		public int CASHKIND;
	}
}
