namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BATTLE_ENDSIM_NFY reads it.
	/// </summary>
	public class GS_BATTLE_ENDSIM_NFY
	{
		public int SrvFrame;
	}
}
