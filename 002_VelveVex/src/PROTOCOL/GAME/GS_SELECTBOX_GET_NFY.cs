namespace PROTOCOL.GAME
{
	public class GS_SELECTBOX_GET_NFY
	{
		public int i32Cnt;
		public int i32Cost_Cur;
	}
}
