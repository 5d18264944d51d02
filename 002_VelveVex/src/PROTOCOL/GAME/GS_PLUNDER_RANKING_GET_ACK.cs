namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_RANKING_GET_ACK reads it.
	/// </summary>
	public class GS_PLUNDER_RANKING_GET_ACK
	{
		public int i32TotalCnt;
		public byte byChangeCheck;
	}
}
