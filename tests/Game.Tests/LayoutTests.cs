using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LayoutTests
{
	[Fact]
	public void ACommentOnABoardPostGoesOutForThatPostAndJoinsItsComments()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		// The scene's event objects the board binds its buttons to by name.
		foreach (System.Type type in new System.Type[] { typeof(UIEventFriend), typeof(UIEventCommon) })
		{
			GameObject go = GameObject.Find(type.Name) ?? new GameObject(type.Name);
			if (go.GetComponent(type) == null)
				go.AddComponent(type);
		}

		// The territory menu's board button opens the board, which the server's page fills.
		BoardTests.OpenFromTerritoryMenu();
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ);
		BoardDlg dlg = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New");
		Transform post = dlg.transform.Find("DragPanel/Grid_BoardMessage/BoardMessage_New01");
		server.Reply(() => post.Find("Label_Char").GetComponent<UILabel>().text == "Bob", BoardTests.Page(BoardTests.Post(20, "Bob", "Hi all")));

		// Bob's post's text opens its comments, under the post.
		post.Find("Button_Text").gameObject.SendMessage("OnClick");
		BoardFriendDlg comments = UIFormManager.Instance.FindUIForm<BoardFriendDlg>("Board_Friend_New");
		Assert.True(comments.Visible);
		Transform grid = comments.transform.Find("TextPanel/Grid_BoardMessage_small");
		Transform owner = grid.Find("BoardMessage_small_Me_New");
		Assert.Equal("Hi all", owner.Find("Label_Text_Main").GetComponent<UILabel>().text);

		// Its comment button opens the write dialog; the typed comment goes out for Bob's post.
		owner.Find("Button_Comment").gameObject.SendMessage("OnClick");
		BoardWriteDlg write = UIFormManager.Instance.GetUIForm<BoardWriteDlg>("Board_Write_New");
		Assert.True(write.Visible);
		write.transform.Find("Input_Content").GetComponent<CustomUIInput>().value = "Welcome";
		write.transform.Find("Button_Confirm").gameObject.SendMessage("OnClick");
		GS_STORYCOMMENT_SET_REQ set = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCOMMENT_SET_REQ).GetPacket<GS_STORYCOMMENT_SET_REQ>();
		Assert.Equal(20, set.ChatID);
		Assert.Equal("Welcome", TKString.NEWString(set.szCommentMsg));

		// The comment joins the post's comments at once, and the post counts it.
		Assert.False(write.Visible);
		Assert.Equal("Welcome", grid.Find("BoardMessage_small_Other_New01/Label_Text_Main").GetComponent<UILabel>().text);
		Assert.Equal("1[-]", owner.Find("Label_Comment").GetComponent<UILabel>().text);
	}
}
