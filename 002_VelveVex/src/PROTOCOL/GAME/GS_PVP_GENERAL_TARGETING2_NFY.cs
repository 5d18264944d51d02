namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GENERAL_TARGETING2_NFY reads it.
	/// </summary>
	public class GS_PVP_GENERAL_TARGETING2_NFY
	{
		public PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_NFY[] general_targeting = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_NFY[10];
		public int i32SrvFrame;

		public GS_PVP_GENERAL_TARGETING2_NFY()
		{
			for (int i = 0; i < general_targeting.Length; i++) general_targeting[i] = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_NFY();
		}
	}
}
