namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_CASTLE_EXTEND_OK_REQ: the cells of
	/// the buildings in the extended castle (CTerritoryEdit.OnExtendSaveOk).
	/// </summary>
	public class GS_CASTLE_EXTEND_OK_REQ
	{
		public int BuildCnt;
		public long[] BIDX = new long[250];
		public short[] CellX = new short[250];
		public short[] CellY = new short[250];
	}
}
