namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BEACON_SET_REQ.
	/// </summary>
	public class GS_BEACON_SET_REQ
	{
		public long UID;
		public int UnitKind;
		public int BeaconLevel;
		public char[] ID = new char[21];
	}
}
