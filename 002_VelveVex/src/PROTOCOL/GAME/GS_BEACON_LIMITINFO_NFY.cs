namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BEACON_LIMITINFO_NFY reads it.
	/// </summary>
	public class GS_BEACON_LIMITINFO_NFY
	{
		public int count;
	}
}
