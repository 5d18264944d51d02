namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_STORYCHAT_GET_ACK reads it.
	/// </summary>
	public class GS_STORYCHAT_GET_ACK
	{
		public int Cnt;
		public int Page;
		public int TabType;
	}
}
