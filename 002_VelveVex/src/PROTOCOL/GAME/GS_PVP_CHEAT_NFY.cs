namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_CHEAT_NFY reads it.
	/// </summary>
	public class GS_PVP_CHEAT_NFY
	{
		public char[] CheatValue = new char[100];
		public int CheatKind;
		public int CheatSetOptionIdx;
		public int CheatUseCount;
		public int CostType;
		public int CostValue;
		public int FrameCnt;
		public long TargetUid;
		public int UseSuccess;
		public int Notify;
	}
}
