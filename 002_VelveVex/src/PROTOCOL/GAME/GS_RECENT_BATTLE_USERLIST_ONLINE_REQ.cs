namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_RECENT_BATTLE_USERLIST_ONLINE_REQ.
	/// </summary>
	public class GS_RECENT_BATTLE_USERLIST_ONLINE_REQ
	{
		public PROTOCOL.COMMON.NICKNAME_INFO[] NickName = new PROTOCOL.COMMON.NICKNAME_INFO[10];

		public GS_RECENT_BATTLE_USERLIST_ONLINE_REQ()
		{
			for (int i = 0; i < NickName.Length; i++) NickName[i] = new PROTOCOL.COMMON.NICKNAME_INFO();
		}
	}
}
