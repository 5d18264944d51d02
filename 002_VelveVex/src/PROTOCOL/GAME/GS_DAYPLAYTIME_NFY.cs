namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_DAYPLAYTIME_NFY reads it.
	/// </summary>
	public class GS_DAYPLAYTIME_NFY
	{
		public int DayPlayTime_Minute;
	}
}
