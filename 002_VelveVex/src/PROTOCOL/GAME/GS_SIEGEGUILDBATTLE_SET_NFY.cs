namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGEGUILDBATTLE_SET_NFY reads it.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_SET_NFY
	{
		public byte byState;
	}
}
