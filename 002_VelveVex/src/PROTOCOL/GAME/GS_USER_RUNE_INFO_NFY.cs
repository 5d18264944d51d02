namespace PROTOCOL.GAME
{
	public class GS_USER_RUNE_INFO_NFY
	{
		public int UserId;
	}
}
