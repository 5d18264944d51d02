namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CAMPUNITPLAN_NFY reads it.
	/// </summary>
	public class GS_CAMPUNITPLAN_NFY
	{
		public int general_count;
		public int count;
	}
}
