namespace Simulator
{
	/// <summary>
	/// An item stack: id, kind, level and count.
	/// </summary>
	public class ITEM_INFO
	{
		public long ItemID;
		public int ItemKind;
		public int ItemLevel;
		public int ItemNum;
	}
}
