namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ.
	/// </summary>
	public class GS_PVP_RANKINGBATTLE_REQ
	{
		public byte byCancel;
		public byte byBattleType;
		public int SelectGeneral;
		public byte bySearchType;
		public byte byIsTutorial;
	}
}
