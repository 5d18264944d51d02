namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class BEACON_UNIT_HISTORY_INFO
	{
		public char[] szNickName = new char[21];
		public int[] UnitKind = new int[5];
		public int[] UnitCnt = new int[5];
		public long SendTime;
	}
}
