namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PACKAGE_STEP_INFO
	{
		public int nItemKind;
		public int nItemLevel;
		public int nItemNum;
	}
}
