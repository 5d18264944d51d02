namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RECENT_BATTLE_USERLIST_ONLINE_ACK reads it.
	/// </summary>
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_ACK
	{
		public PROTOCOL.COMMON.NICKNAME_INFO[] NickName = new PROTOCOL.COMMON.NICKNAME_INFO[10];
		public int[] IsOnline = new int[10];

		public GS_RECENT_BATTLE_USERLIST_ONLINE_ACK()
		{
			for (int i = 0; i < NickName.Length; i++) NickName[i] = new PROTOCOL.COMMON.NICKNAME_INFO();
		}
	}
}
