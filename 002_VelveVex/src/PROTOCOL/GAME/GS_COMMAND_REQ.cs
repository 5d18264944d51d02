namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_COMMAND_REQ.
	/// </summary>
	public class GS_COMMAND_REQ
	{
		public int Cell_X;
		public int Cell_Y;
		public int Kind;
		public int SkillKind;
		public GameDef.eCOMMAND_TYPE CommandType;
		public int Level;
		public byte UserPrisonerCnt;
		public bool useCashWorker;
		public byte IsLackResource;
		public int CostCash;
	}
}
