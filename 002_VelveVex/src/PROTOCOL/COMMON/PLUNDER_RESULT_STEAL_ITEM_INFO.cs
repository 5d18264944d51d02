namespace PROTOCOL.COMMON
{
	public class PLUNDER_RESULT_STEAL_ITEM_INFO
	{
		public int itemkind;
		public int itemlevel;
		public int itemcount;
	}
}
