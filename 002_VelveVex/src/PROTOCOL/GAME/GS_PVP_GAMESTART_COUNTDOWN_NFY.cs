namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_GAMESTART_COUNTDOWN_NFY reads it.
	/// </summary>
	public class GS_PVP_GAMESTART_COUNTDOWN_NFY
	{
		public long i64ChiefUID;
	}
}
