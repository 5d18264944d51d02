namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY
	{
		public long i64Cnt;
	}
}
