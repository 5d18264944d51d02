namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_EVENTINFO_NFY reads it.
	/// </summary>
	public class GS_EVENTINFO_NFY
	{
		public int Count;
	}
}
