namespace PROTOCOL.GAME
{
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_ACK
	{
		public char[] NickName = new char[21];
		public int[] IsOnline = new int[10];
	}
}
