namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ.
	/// </summary>
	public class GS_PLUNDER_TARGET_SEARCH_REQ
	{
		public long UID;
		public long DefenseUIDX;
		public long PlunderID;
		public byte Type;
		public char[] ID = new char[21];

		public enum eSEARCH_TYPE
		{
			REVENGE = 2,
		}
	}
}
