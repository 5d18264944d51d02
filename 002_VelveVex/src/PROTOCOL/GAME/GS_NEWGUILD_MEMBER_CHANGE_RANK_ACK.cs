namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK
	{
		public int i32Result;
		public long i64PersonID_ChangeRank;
		public sbyte i8NewRank;
		public long i64PersonID_Swap;
		public byte ui8MemberRank_Swap;
	}
}
