namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BEACONUNIT_DEPLOY_REQ.
	/// </summary>
	public class GS_BEACONUNIT_DEPLOY_REQ
	{
		public long BeaconID;
	}
}
