namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_TOURNAMENT_JOIN_ACK reads it.
	/// </summary>
	public class GS_PVP_TOURNAMENT_JOIN_ACK
	{
		public int i32Result;
		public byte byCancel;
	}
}
