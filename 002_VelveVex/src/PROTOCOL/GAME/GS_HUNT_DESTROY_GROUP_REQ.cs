namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ.
	/// </summary>
	public class GS_HUNT_DESTROY_GROUP_REQ
	{
		public long GROUP_IDX;
	}
}
