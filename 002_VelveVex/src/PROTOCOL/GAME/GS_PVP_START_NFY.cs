namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_START_NFY reads it.
	/// </summary>
	public class GS_PVP_START_NFY
	{
		public long i64ChiedUID;
	}
}
