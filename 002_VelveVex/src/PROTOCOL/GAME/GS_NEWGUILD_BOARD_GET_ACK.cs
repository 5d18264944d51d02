namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_BOARD_GET_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_BOARD_GET_ACK
	{
		public int i32Cnt;
		public int i32PlunderResultCnt;
	}
}
