namespace PROTOCOL.GAME
{
	public class GS_BEACON_SET_REQ
	{
		public long UID;
		public int UnitKind;
		public int BeaconLevel;
		public char[] ID = new char[21];
	}
}
