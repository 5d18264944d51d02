/// <summary>
/// The chatting of a chat room.
/// </summary>
public class ChatRoomChatting
{
	/// <summary>
	/// The kinds of chat line a room shows; the same numbers as ChatManager.eChatType.
	/// </summary>
	public enum eChattingType
	{
		CT_REPLAY = (int)ChatManager.eChatType.CT_REPLAY,
		CT_SYSTEM = (int)ChatManager.eChatType.CT_SYSTEM,
	}
}
