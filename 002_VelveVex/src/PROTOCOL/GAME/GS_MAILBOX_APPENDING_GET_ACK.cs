/*
 * Holds the reply to a mail attachment request: a result code, then reward kinds and amounts plus
 * two long time values. Every field is a plain value type, so construction allocates no arrays.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MAILBOX_APPENDING_GET_ACK reads it.
	/// </summary>
	public class GS_MAILBOX_APPENDING_GET_ACK
	{
		public int Result;
		public int Cash;
		public int Rice;
		public int RouletteTicketNum;
		public int RouletteTicketType;
		public int UnitKind;
		public int ItemKind;
		public int ItemLevel;
		public int i32Exploit;
		public int ItemNum;
		public int i32BoostKind;
		public sbyte i8BoostType;
		public int i32LimitWinCnt;
		public long i64LimitTime;
		public int Tree;
		public long i64WorkerExpireDate;
		public int UnitNum;
		public int i32MailType;
	}
}
