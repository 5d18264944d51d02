namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_PLUNDER_RESULT_EXIT_NFY reads it.
	/// </summary>
	public class GS_PVP_PLUNDER_RESULT_EXIT_NFY
	{
		public char[] NickName = new char[21];
	}
}
