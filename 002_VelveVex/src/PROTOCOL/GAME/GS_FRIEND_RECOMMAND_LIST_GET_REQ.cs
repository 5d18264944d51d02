namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMAND_LIST_GET_REQ
	{
	}
}
