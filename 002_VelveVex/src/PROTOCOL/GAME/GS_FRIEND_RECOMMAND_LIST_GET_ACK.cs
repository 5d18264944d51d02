namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_FRIEND_RECOMMAND_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_FRIEND_RECOMMAND_LIST_GET_ACK
	{
		public int i32Cnt;
	}
}
