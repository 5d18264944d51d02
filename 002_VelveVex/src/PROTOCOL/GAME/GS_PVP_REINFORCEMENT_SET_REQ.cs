namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ.
	/// </summary>
	public class GS_PVP_REINFORCEMENT_SET_REQ
	{
		public int Kind;
		public int Type;
		public bool MasterOrder;
	}
}
