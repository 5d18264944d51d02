namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_LIST_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_LIST_ACK
	{
		public short i16CurPageNum;
		public short i16MaxPageNum;
		public short i16GuildListNum;
	}
}
