namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_SEND_PUSH_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_SEND_PUSH_ACK
	{
		public int result;
		public int sendPushCount;
		public long sendPushTime;
	}
}
