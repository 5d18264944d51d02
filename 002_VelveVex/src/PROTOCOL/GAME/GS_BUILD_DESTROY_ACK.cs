namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BUILD_DESTROY_ACK reads it.
	/// </summary>
	public class GS_BUILD_DESTROY_ACK
	{
		public int Prisoner;
		public int[] steal_item_kind = new int[3];
		public int[] steal_item_level = new int[3];
		public int[] steal_item_num = new int[3];
		public int horse_getted;
		public bool no_prisoncamp_message;
		public bool no_horsehouse_message;
	}
}
