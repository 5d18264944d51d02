namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_GRADE_UPDATE_NFY reads it.
	/// </summary>
	public class GS_PLUNDER_GRADE_UPDATE_NFY
	{
		public int i32Grade;
		public byte byIsPromotion;
	}
}
