namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_WITHDRAW_RESOURCE_ACK reads it.
	/// </summary>
	public class GS_WITHDRAW_RESOURCE_ACK
	{
		public int result;
		public int rice_cur;
		public int deposit_cur;
	}
}
