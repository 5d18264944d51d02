namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class ITEM_INFO
	{
		public long ItemID;
		public int ItemNum;
		public int ItemKind;
		public int ItemLevel;
	}
}
