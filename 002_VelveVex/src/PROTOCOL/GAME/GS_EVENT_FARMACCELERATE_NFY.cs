namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_EVENT_FARMACCELERATE_NFY reads it.
	/// </summary>
	public class GS_EVENT_FARMACCELERATE_NFY
	{
		public int count;
	}
}
