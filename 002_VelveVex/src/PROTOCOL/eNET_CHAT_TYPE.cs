namespace PROTOCOL
{
	/// <summary>
	/// Chat types of a chat line (ChatManager.tChatInfo.iType) that come from the server.
	/// </summary>
	public enum eNET_CHAT_TYPE
	{
		// An administrator's notice, shown in the notice tab.
		GROUP_ADMIN = (int)ChatManager.eChatType.CT_NOTICE,
	}
}
