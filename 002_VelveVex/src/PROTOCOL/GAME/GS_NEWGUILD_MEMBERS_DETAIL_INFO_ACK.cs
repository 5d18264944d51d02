namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK
	{
		public int Num;
	}
}
