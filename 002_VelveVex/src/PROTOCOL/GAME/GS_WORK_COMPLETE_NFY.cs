namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_WORK_COMPLETE_NFY reads it.
	/// </summary>
	public class GS_WORK_COMPLETE_NFY
	{
		public GameDef.eCOMMAND_TYPE CommandType;
		public long Target_IDX;
		public int Kind;
		public long IDX;
		public long ProductionStartTime;
		public int CurLevel;
		public int TotalExp;
		public int Cash_Cur;
	}
}
