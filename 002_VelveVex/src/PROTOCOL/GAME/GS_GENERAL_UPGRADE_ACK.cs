namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GENERAL_UPGRADE_ACK reads it.
	/// </summary>
	public class GS_GENERAL_UPGRADE_ACK
	{
		public int result;
		public int generalkind;
		public int generallevel;
		public int generalexp;
		public int exploit_cur;
	}
}
