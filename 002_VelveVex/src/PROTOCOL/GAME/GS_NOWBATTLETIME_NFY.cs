namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NOWBATTLETIME_NFY reads it.
	/// </summary>
	public class GS_NOWBATTLETIME_NFY
	{
		public int Type;
	}
}
