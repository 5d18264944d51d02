namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK reads it.
	/// </summary>
	public class GS_MESSAGE_KEEPER_TAKEOUT_HUNT_ACK
	{
		public int[] itemkind = new int[10];
		public int[] itemnum = new int[10];
		public int horsenum;
	}
}
