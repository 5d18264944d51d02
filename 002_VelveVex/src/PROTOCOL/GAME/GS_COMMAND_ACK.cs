/*
 * Carries the game server's answer to a command: the result, command type and completion time, the
 * target and work entries, and resource and cash amounts, with fields shared with GS_COMMAND_REQ.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_COMMAND_ACK reads it.
	/// </summary>
	public class GS_COMMAND_ACK
	{
		public int Rice;
		public int Result;
		public GameDef.eCOMMAND_TYPE CommandType;
		public long CompleteTime;
		public long TARGETIDX;
		public int SkillKind;
		public long WORKIDX;
		public int IsPrisoner;
		public bool useCashWorker;
		public int Iron;
		public int Stone;
		public int Tree;
		public int Cash;
		public int PrisonerCnt;
		public int Cell_X;
		public int Cell_Y;
		public int Kind;
	}
}
