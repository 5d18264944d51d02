namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_REQ.
	/// </summary>
	public class GS_ACHIEVEMENT_COMPLETE_REQ
	{
		public int KInd;
	}
}
