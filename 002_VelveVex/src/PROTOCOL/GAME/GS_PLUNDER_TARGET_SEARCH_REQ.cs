namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_TARGET_SEARCH_REQ
	{
		public long UID;
		public long DefenseUIDX;
		public long PlunderID;
		public int Type;
		public char[] ID = new char[21];

		public enum eSEARCH_TYPE
		{
			REVENGE = 2,
		}
	}
}
