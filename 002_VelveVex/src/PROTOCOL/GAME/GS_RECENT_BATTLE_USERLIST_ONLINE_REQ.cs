namespace PROTOCOL.GAME
{
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_REQ
	{
		public char[] NickName = new char[21];
	}
}
