namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USER_RUNE_INFO_NFY reads it.
	/// </summary>
	public class GS_USER_RUNE_INFO_NFY
	{
		public int UserId;
	}
}
