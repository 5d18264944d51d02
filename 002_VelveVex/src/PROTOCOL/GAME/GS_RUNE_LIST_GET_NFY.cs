namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RUNE_LIST_GET_NFY reads it.
	/// </summary>
	public class GS_RUNE_LIST_GET_NFY
	{
		public int cnt;
	}
}
