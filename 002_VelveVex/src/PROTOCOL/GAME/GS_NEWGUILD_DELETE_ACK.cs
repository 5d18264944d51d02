namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_DELETE_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_DELETE_ACK
	{
		public int i32Result;
	}
}
