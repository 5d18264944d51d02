namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_FARM_ACCELERATE_REQ.
	/// </summary>
	public class GS_FARM_ACCELERATE_REQ
	{
		public long buildID;
		public int useCash;
	}
}
