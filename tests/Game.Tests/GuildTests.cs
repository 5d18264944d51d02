using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using GAME;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GuildTests
{
	[Fact]
	public void GuildSearchHandsTheTypedNameOnAndCloses()
	{
		GameHarness.UIRoot();

		// As the guild dialog's search button opens it.
		GuildSearchDlg dlg = UIFormManager.Instance.OpenUIForm<GuildSearchDlg>("GuildSearch_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		string searched = null;
		dlg.set_guild_search_delegate(name => searched = name);

		UIInput input = dlg.transform.Find("Input_SearchGuildName").GetComponent<UIInput>();
		Assert.Equal(string.Empty, input.value);
		input.value = "Eagles";

		dlg.transform.Find("Button_Search").gameObject.SendMessage("OnClick");

		Assert.Equal("Eagles", searched);
		Assert.False(dlg.Visible);
	}
}

[Collection("Game")]
public class BoardTests
{
	internal static STORYCHAT_INFO Post(long id, string name, string msg)
	{
		return new STORYCHAT_INFO { i64ChatID = id, szNickName = name.PadRight(21, '\0').ToCharArray(), szChatMsg = msg.PadRight(100, '\0').ToCharArray(), i16UserLevel = 1 };
	}

	internal static byte[] Page(params STORYCHAT_INFO[] posts)
	{
		return GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_ACK, new GS_STORYCHAT_GET_ACK { Cnt = posts.Length, Page = 1, TabType = 0 }, posts);
	}

	/// <summary>The "name: text" of each post row the board shows, in order.</summary>
	private static string[] Rows(BoardDlg dlg)
	{
		List<string> rows = new List<string>();
		foreach (Transform row in dlg.transform.Find("DragPanel/Grid_BoardMessage"))
		{
			if (row.gameObject.activeSelf)
				rows.Add(row.Find("Label_Char").GetComponent<UILabel>().text + ": " + row.Find("Button_Text/Label_Text_Hello").GetComponent<UILabel>().text);
		}
		return rows.ToArray();
	}

	/// <summary>
	/// The territory HUD's menu button, then the menu's board button, which the PvP grade's menu
	/// rows show.
	/// </summary>
	internal static void OpenFromTerritoryMenu()
	{
		MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		hud.UIObject.transform.Find("06.BottomRight/Button_Menu").gameObject.SendMessage("OnClick");
		SubMainDlg menu = UIFormManager.Instance.FindUIForm<SubMainDlg>("Menu");
		Transform board = menu.UIObject.transform.Find("Button_Board");
		Assert.True(board.gameObject.activeSelf);
		board.gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void BoardShowsTheServersPostsAndAWrittenPostJoinsTheTopAfterItsAck()
	{
		// In the territory, signed in as "player" (the board tells the player's own posts by name).
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		// The scene's event objects the board binds its buttons to by name.
		foreach (System.Type type in new System.Type[] { typeof(UIEventFriend), typeof(UIEventCommon) })
		{
			GameObject go = GameObject.Find(type.Name) ?? new GameObject(type.Name);
			if (go.GetComponent(type) == null)
				go.AddComponent(type);
		}

		// The territory menu's board button asks for the first page and opens the board.
		OpenFromTerritoryMenu();
		GS_STORYCHAT_GET_REQ get = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ).GetPacket<GS_STORYCHAT_GET_REQ>();
		Assert.Equal(1, get.Page);
		BoardDlg dlg = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New");
		Assert.True(dlg.Visible);

		server.Reply(() => Rows(dlg).Length == 2, Page(Post(20, "Bob", "Hi all"), Post(10, "Cara", "Good game")));
		Assert.Equal(new[] { "Bob: Hi all", "Cara: Good game" }, Rows(dlg));

		// The board's write button opens the write dialog: the player types a post and confirms;
		// the request carries it.
		dlg.transform.Find("Button_Write").gameObject.SendMessage("OnClick");
		BoardWriteDlg write = UIFormManager.Instance.GetUIForm<BoardWriteDlg>("Board_Write_New");
		Assert.True(write.Visible);
		write.transform.Find("Input_Content").GetComponent<CustomUIInput>().value = "Hello board";
		Assert.Equal("Hello board", write.transform.Find("Input_Content/Label").GetComponent<UILabel>().text);
		write.transform.Find("Button_Confirm").gameObject.SendMessage("OnClick");
		GS_STORYCHAT_SET_REQ set = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_SET_REQ).GetPacket<GS_STORYCHAT_SET_REQ>();
		Assert.Equal("Hello board", TKString.NEWString(set.szCharMsg));

		// The ACK closes the write dialog and asks for the first page again, which now starts
		// with the player's post.
		server.Reply(() => !write.Visible, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_SET_ACK, new GS_STORYCHAT_SET_ACK { CommentID = 30 }));
		Assert.False(write.Visible);
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ);
		server.Reply(() => Rows(dlg).Length == 3, Page(Post(30, "player", "Hello board"), Post(20, "Bob", "Hi all"), Post(10, "Cara", "Good game")));
		Assert.Equal(30, NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo(0).ChatID);
		Assert.Equal(new[] { "player: Hello board", "Bob: Hi all", "Cara: Good game" }, Rows(dlg));
	}
}
