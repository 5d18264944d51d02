namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_CHEAT_REQ.
	/// </summary>
	public class GS_PVP_CHEAT_REQ
	{
		public long TargetUid;
		public int FrameCnt;
		public int CheatSetKind;
		public long CheatSestOptionIdx;
		public int CheatInfoKind;
		public int CheatUseCount;
	}
}
