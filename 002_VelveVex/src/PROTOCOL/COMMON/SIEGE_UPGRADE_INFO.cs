namespace PROTOCOL.COMMON
{
	public class SIEGE_UPGRADE_INFO
	{
		public int siege_kind;
		public int siege_level;
	}
}
