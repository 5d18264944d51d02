namespace PROTOCOL.COMMON
{
	public class ITEM_INFO
	{
		public long ItemID;
		public int ItemNum;
		public int ItemKind;
		public int ItemLevel;
	}
}
