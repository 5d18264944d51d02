namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RECENT_BATTLE_USERLIST_ONLINE_ACK reads it.
	/// </summary>
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_ACK
	{
		public char[] NickName = new char[21];
		public int[] IsOnline = new int[10];
	}
}
