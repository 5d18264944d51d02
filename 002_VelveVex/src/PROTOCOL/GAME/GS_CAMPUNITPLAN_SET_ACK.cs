namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CAMPUNITPLAN_SET_ACK reads it.
	/// </summary>
	public class GS_CAMPUNITPLAN_SET_ACK
	{
		public int user_saved;
	}
}
