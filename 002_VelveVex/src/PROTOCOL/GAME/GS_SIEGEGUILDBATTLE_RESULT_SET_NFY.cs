namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_RESULT_SET_NFY reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_RESULT_SET_NFY
	{
		public PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO tInfo = new PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO();
	}
}
