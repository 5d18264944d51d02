namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_RESULT_HISTORY_NFY reads it.
	/// </summary>
	public class GS_PLUNDER_RESULT_HISTORY_NFY
	{
		public int PlunderResultCnt;
		public int BonusRice;
	}
}
