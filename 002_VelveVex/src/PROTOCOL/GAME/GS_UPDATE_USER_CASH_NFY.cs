namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UPDATE_USER_CASH_NFY reads it.
	/// </summary>
	public class GS_UPDATE_USER_CASH_NFY
	{
		public int cashNum;
	}
}
