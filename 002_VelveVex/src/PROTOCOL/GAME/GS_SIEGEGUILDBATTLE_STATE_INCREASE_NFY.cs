namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY.
	/// </summary>
	public class GS_SIEGEGUILDBATTLE_STATE_INCREASE_NFY
	{
		public byte byState;
	}
}
