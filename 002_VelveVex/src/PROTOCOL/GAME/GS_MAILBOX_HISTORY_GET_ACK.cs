/*
 * Declares exactly the same fields as GS_MAILBOX_GET_ACK, with the same types, order and array
 * lengths. Here it carries a single mail from the history, requested by MailID.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAILBOX_HISTORY_GET_ACK reads it.
	/// </summary>
	public class GS_MAILBOX_HISTORY_GET_ACK
	{
		public long MailID;
		public int MailType;
		public int i32ExploitBoostKind;
		public long i64CashWorkerTime;
		public int i32RuneKind;
		public int Cash;
		public int Rice;
		public int Tree;
		public int ItemKind;
		public int UnitKind;
		public int buildTimeSubtract;
		public int i32Exploit;
		public int RouletteTicketNum;
		public int BoxKind;
		public int timeSubtractType;
		public char[] CharName_Send = new char[21];
		public int RouletteTicketType;
		public int ItemNum;
		public int ItemLevel;
		public int UnitNum;
		public int i32RuneLevel;
		/// <summary>
		/// Allocated at 100 chars, the same length as the msg arrays in GS_GAME_MESSAGE_NFY and
		/// GS_GM_PUSH_SET_REQ.
		/// </summary>
		public char[] Msg = new char[100];
		public int Result;
	}
}
