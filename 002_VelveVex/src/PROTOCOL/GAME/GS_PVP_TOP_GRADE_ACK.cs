namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_TOP_GRADE_ACK reads it.
	/// </summary>
	public class GS_PVP_TOP_GRADE_ACK
	{
		public int i32TotalCount;
	}
}
