using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// The story board's buttons (BoardDlg, BoardFriendDlg: tabs, pages, refresh, writing a post or a
/// comment, opening a post's comments) and the friend sub menu's (visit, delete).
/// </summary>
public class UIEventFriend : MonoBehaviour
{
	private const int BOARD_PAGE_SIZE = 4;

	/// <summary>
	/// Asks for a page of the board's posts (type: all 0, friends 1; nextRequest 1 pages on past the
	/// posts held). The reply fills BoardDlg.
	/// </summary>
	private void SendStoryChatGet(int type, int page, int nextRequest)
	{
		GS_STORYCHAT_GET_REQ request = new GS_STORYCHAT_GET_REQ();
		request.UID = NrTSingleton<CUser>.Instance.UID;
		request.Type = type;
		request.Page = page;
		request.PageSize = BOARD_PAGE_SIZE;
		request.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
		request.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
		request.NextRequest = nextRequest;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_STORYCHAT_GET_REQ, request);
	}

	private void OpenWrite(BoardWriteDlg.eWriteType writeType)
	{
		BoardWriteDlg dlg = UIFormManager.Instance.GetUIForm<BoardWriteDlg>("Board_Write_New");
		if (null != dlg)
		{
			dlg.WriteType = writeType;
			dlg.Open();
		}
	}

	public void OnClickRefresh()
	{
		SendStoryChatGet(NrTSingleton<CStoryChat>.Instance.TabType, 1, 0);
	}

	public void OnClickNew()
	{
		// NGUI runs onChange on uncheck as well; only the tab being checked asks.
		if (!UIToggle.current.value)
			return;

		SendStoryChatGet(0, 1, 0);
	}

	public void OnClickMy()
	{
		if (!UIToggle.current.value)
			return;

		SendStoryChatGet(1, 1, 0);
	}

	public void OnClickPrevious()
	{
		CStoryChat storyChat = NrTSingleton<CStoryChat>.Instance;
		if (storyChat.Page <= 1)
			return;

		SendStoryChatGet(storyChat.TabType, storyChat.Page - 1, 0);
	}

	public void OnClickNext()
	{
		CStoryChat storyChat = NrTSingleton<CStoryChat>.Instance;
		SendStoryChatGet(storyChat.TabType, storyChat.Page + 1, 1);
	}

	public void OnClickWrite()
	{
		OpenWrite(BoardWriteDlg.eWriteType.BOARD);
	}

	public void OnClickWriteFriend()
	{
		OpenWrite(BoardWriteDlg.eWriteType.BOARD_FRIEND);
	}

	/// <summary>
	/// A post's text button carries the post: it becomes the owner of the comments, which
	/// BoardFriendDlg shows.
	/// </summary>
	public void OnClickFriendWrite()
	{
		CStoryChatInfo info = (UIButton.current as UIButtonEx).data as CStoryChatInfo;
		if (null == info)
			return;

		NrTSingleton<CStoryChat>.Instance.SetStoryCommentOwnerInfo(info);
		NrTSingleton<CStoryChat>.Instance.ClearStoryComment();

		BoardFriendDlg dlg = UIFormManager.Instance.OpenUIForm<BoardFriendDlg>("Board_Friend_New");
		if (null != dlg)
		{
			dlg.UpdateStoryComment();
		}
	}

	/// <summary>
	/// The sub menu's buttons carry the friend's user ID: a visit to the friend's territory (its
	/// reply closes the sub menu).
	/// </summary>
	public void OnClickMoveFriend()
	{
		object data = (UIButton.current as UIButtonEx).data;
		if (null == data)
			return;

		GS_TERRITORY_VISIT_REQ request = new GS_TERRITORY_VISIT_REQ();
		request.visitUserID = (long)data;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TERRITORY_VISIT_REQ, request);
	}

	public void OnClickDeleteFriend()
	{
		object data = (UIButton.current as UIButtonEx).data;
		if (null == data)
			return;

		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_REJECT_REQ((long)data);
		UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>(string.Empty);
	}
}
