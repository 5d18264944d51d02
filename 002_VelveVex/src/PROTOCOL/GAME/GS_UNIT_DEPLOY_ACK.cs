namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_DEPLOY_ACK reads it.
	/// </summary>
	public class GS_UNIT_DEPLOY_ACK
	{
		public int Result;
	}
}
