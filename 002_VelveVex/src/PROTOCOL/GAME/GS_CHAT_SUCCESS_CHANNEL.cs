namespace PROTOCOL.GAME
{
	/// <summary>
	/// Chat list a client-made line goes to (ChatManager.Add_ChatList_Client's chat type).
	/// </summary>
	public enum GS_CHAT_SUCCESS_CHANNEL
	{
		CUCT_SYSTEM = 3,
	}
}
