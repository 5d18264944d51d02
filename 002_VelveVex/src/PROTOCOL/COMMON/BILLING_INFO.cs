namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class BILLING_INFO
	{
		public int ITEMTYPE;
		public int CASHKIND;
		public int ACCOUNT_BUY_LIMIT;
		public float AND_COST;
		public char[] TITLE_TYPE = new char[100];
		public int TITLE_IDX;
		public float IOS_COST;
		public int MAX_PRODUCTPERIOD_DAY;
		public int PRODUCTPERIOD_DAY;
		public int VIP_EXP;
	}
}
