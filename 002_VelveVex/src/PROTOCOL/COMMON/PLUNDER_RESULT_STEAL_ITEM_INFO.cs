namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PLUNDER_RESULT_STEAL_ITEM_INFO
	{
		public int itemkind;
		public int itemlevel;
		public int itemcount;
	}
}
