namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_LEVELUP_NFY reads it.
	/// </summary>
	public class GS_LEVELUP_NFY
	{
		public int Level;
		public int Exp;
	}
}
