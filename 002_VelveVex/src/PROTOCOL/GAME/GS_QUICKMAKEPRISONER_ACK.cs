namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_QUICKMAKEPRISONER_ACK reads it.
	/// </summary>
	public class GS_QUICKMAKEPRISONER_ACK
	{
		public int Result;
		public int i32PrisonerNum;
	}
}
