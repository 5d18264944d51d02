namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BEACON_LIMITINFO_SET_ACK reads it.
	/// </summary>
	public class GS_BEACON_LIMITINFO_SET_ACK
	{
		public int UnitKind;
		public int Count;
	}
}
