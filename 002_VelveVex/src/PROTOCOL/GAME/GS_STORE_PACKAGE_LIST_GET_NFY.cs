namespace PROTOCOL.GAME
{
	public class GS_STORE_PACKAGE_LIST_GET_NFY
	{
		public int i32Count;
	}
}
