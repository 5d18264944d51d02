namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_TRAINING_RESTART_ACK reads it.
	/// </summary>
	public class GS_UNIT_TRAINING_RESTART_ACK
	{
		public int result;
		public long buildID;
	}
}
