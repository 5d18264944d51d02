namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGE_UPGRADE_GET_NFY reads it.
	/// </summary>
	public class GS_SIEGE_UPGRADE_GET_NFY
	{
		public int Cnt;
	}
}
