namespace PROTOCOL.GAME
{
	public class GS_SELECTBOX_LIST_DEL_REQ
	{
	}
}
