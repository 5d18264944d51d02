namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_REPLAY_LIST_GET_ACK reads it.
	/// </summary>
	public class GS_PLUNDER_REPLAY_LIST_GET_ACK
	{
		public int iMaxCnt;
	}
}
