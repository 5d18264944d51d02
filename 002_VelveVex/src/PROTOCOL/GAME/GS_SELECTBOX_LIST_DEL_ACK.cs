namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SELECTBOX_LIST_DEL_ACK reads it.
	/// </summary>
	public class GS_SELECTBOX_LIST_DEL_ACK
	{
		public int i32Result;
	}
}
