namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK
	{
		public int i32Result;
	}
}
