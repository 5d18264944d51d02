namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ROULETTE_CHECK_NFY.
	/// </summary>
	public class GS_ROULETTE_CHECK_NFY
	{
		public int type;
		public long uid;
	}
}
