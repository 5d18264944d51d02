namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class MAILBOX_INFO
	{
		public int buildTimeSubtract;
		public int timeSubtractType;
		public int Cash;
		public int ItemKind;
		public int Rice;
		public int Tree;
		public int UnitKind;
		public int i32Exploit;
		public long i64CashWorkerTime;
		public int ItemBoxKind;
		public int RouletteTicketNum;
		public int i32ExploitBoostKind;
		public int i32RuneKind;
		public int MailType;
		public char[] CharName_Send = new char[21];
		public long DateVary_Send;
		public long DateVary_End;
		public int RouletteTicketType;
		public int ItemNum;
		public int ItemLevel;
		public int UnitNum;
		public int i32RuneLevel;
		public long MailID;
	}
}
