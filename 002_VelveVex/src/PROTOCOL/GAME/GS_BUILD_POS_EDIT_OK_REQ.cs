namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BUILD_POS_EDIT_OK_REQ: the cells
	/// and directions of the buildings after a territory edit (CTerritoryEdit.OnSaveOk).
	/// </summary>
	public class GS_BUILD_POS_EDIT_OK_REQ
	{
		public int BuildCnt;
		public long[] BIDX = new long[250];
		public short[] CellX = new short[250];
		public short[] CellY = new short[250];
		public int[] SubKind = new int[250];
	}
}
