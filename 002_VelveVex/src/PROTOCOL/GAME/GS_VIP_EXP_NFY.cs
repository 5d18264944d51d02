namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_VIP_EXP_NFY reads it.
	/// </summary>
	public class GS_VIP_EXP_NFY
	{
		public int VipExp;
		public long i64NextCheckTime;
	}
}
