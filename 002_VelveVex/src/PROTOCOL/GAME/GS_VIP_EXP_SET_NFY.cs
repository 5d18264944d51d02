namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_VIP_EXP_SET_NFY reads it.
	/// </summary>
	public class GS_VIP_EXP_SET_NFY
	{
		public int i32Result;
		public int i32VipExp;
	}
}
