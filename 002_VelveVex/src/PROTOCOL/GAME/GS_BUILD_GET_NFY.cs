namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BUILD_GET_NFY reads it.
	/// </summary>
	public class GS_BUILD_GET_NFY
	{
		public int BuildCnt;
	}
}
