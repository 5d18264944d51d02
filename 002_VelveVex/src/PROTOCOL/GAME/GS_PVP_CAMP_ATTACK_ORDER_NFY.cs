namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_CAMP_ATTACK_ORDER_NFY reads it.
	/// </summary>
	public class GS_PVP_CAMP_ATTACK_ORDER_NFY
	{
		public int i32SrvFrame;
		public int i32UnitID;
	}
}
