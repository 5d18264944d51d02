namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BEACONUNIT_DEPLOY_ACK reads it.
	/// </summary>
	public class GS_BEACONUNIT_DEPLOY_ACK
	{
	}
}
