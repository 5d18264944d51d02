namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_SYNCFRAME_CHANGE_ACK reads it.
	/// </summary>
	public class GS_PVP_SYNCFRAME_CHANGE_ACK
	{
		public int latencytype;
	}
}
