namespace PROTOCOL.GAME
{
	public class GS_SELECTBOX_LIST_DEL_ACK
	{
		public int i32Result;
	}
}
