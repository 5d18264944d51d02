namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMAND_LIST_GET_ACK
	{
		public int i32Cnt;
	}
}
