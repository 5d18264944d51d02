namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_APPENDING_GET_REQ
	{
		public long MailID;
		public int i32ExploitBoostKind;
		public long i64CashWorkerTime;
		public int RuneKind;
	}
}
