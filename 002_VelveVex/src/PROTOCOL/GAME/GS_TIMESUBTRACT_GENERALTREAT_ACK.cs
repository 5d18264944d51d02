namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TIMESUBTRACT_GENERALTREAT_ACK reads it.
	/// </summary>
	public class GS_TIMESUBTRACT_GENERALTREAT_ACK
	{
		public int result;
		public int generalKind;
		public long treatTime;
	}
}
