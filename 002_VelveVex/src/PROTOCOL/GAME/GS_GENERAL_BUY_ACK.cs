namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GENERAL_BUY_ACK reads it.
	/// </summary>
	public class GS_GENERAL_BUY_ACK
	{
		public int i32Result;
		public int i32GeneralKind;
		public int i32Cash_cur;
		public int i32Exploit_cur;
	}
}
