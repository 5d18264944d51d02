namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_INIT_NFY reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_INIT_NFY
	{
		public int i32Result;
	}
}
