namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_HISTORY_NFY
	{
		public int PlunderResultCnt;
		public int BonusRice;
	}
}
