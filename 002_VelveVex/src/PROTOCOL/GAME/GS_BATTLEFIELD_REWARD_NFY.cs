namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BATTLEFIELD_REWARD_NFY reads it.
	/// </summary>
	public class GS_BATTLEFIELD_REWARD_NFY
	{
		public int cash;
		public int groupkind;
	}
}
