namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USER_ACTION_FLAG_NFY reads it.
	/// </summary>
	public class GS_USER_ACTION_FLAG_NFY
	{
		public bool[] bFlag = new bool[73];
	}
}
