namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_BUILDING_ROTATE_SET_REQ.
	/// </summary>
	public class GS_BUILDING_ROTATE_SET_REQ
	{
		public long BIDX;
		public float Angle;
	}
}
