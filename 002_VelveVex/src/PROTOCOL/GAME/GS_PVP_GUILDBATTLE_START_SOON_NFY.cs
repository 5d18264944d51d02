namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GUILDBATTLE_START_SOON_NFY reads it.
	/// </summary>
	public class GS_PVP_GUILDBATTLE_START_SOON_NFY
	{
		public long i64EventTime;
	}
}
