namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ
	{
		public long i64PersonID_ChangeRank;
		public byte i8NewRank;
	}
}
