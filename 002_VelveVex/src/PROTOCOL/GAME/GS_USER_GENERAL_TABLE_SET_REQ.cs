namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_USER_GENERAL_TABLE_SET_REQ.
	/// </summary>
	public class GS_USER_GENERAL_TABLE_SET_REQ
	{
		public long i64UID;
		public int[] i32Slot = new int[7];
		public int[] i32Type = new int[7];
	}
}
