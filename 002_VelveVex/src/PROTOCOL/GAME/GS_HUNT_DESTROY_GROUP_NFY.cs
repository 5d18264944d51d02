namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_HUNT_DESTROY_GROUP_NFY reads it.
	/// </summary>
	public class GS_HUNT_DESTROY_GROUP_NFY
	{
		public int GROUP_IDX;
	}
}
