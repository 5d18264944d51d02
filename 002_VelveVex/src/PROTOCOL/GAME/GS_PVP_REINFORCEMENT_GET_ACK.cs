namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_REINFORCEMENT_GET_ACK reads it.
	/// </summary>
	public class GS_PVP_REINFORCEMENT_GET_ACK
	{
		public int Reinforce_Cnt;
	}
}
