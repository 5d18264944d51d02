namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RECENT_BATTLE_USERLIST_ONLINE_REQ.
	/// </summary>
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_REQ
	{
		public char[] NickName = new char[21];
	}
}
