namespace PROTOCOL.COMMON
{
	public class PACKAGE_STEP_INFO
	{
		public int nItemKind;
		public int nItemLevel;
		public int nItemNum;
	}
}
