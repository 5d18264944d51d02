using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GAME;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;
using static LobbyMenuTests;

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

	[Fact]
	public void TheGuildsTabsAMembersPageTabsAndTheChatsTabsSwitchWithOneTapLightingOnlyTheTappedOne()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;

		// The player's guild opens on its info tab (the guild's chat, which its info asks for, is
		// empty); the members' tab, then the info tab again.
		GuildDlg dlg = OpenOwnGuild(server, 2, 0, Member(me, "Me", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MEMBER), Member(me + 1, "Bob", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER));
		server.Reply(() => !ChatManager.Instance.IsStartGuildChatInfo, GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_BOARD_GET_ACK, new GS_NEWGUILD_BOARD_GET_ACK()));
		UIToggle info = Button<UIToggle>(dlg, "CheckBox/Guild_grid/Checkbox_Info"), members = Button<UIToggle>(dlg, "CheckBox/Guild_grid/Checkbox_memberList");
		MembersTab(server, dlg, me, me + 1);
		Click(info);
		Assert.Equal((true, false), (info.value, members.value));
		Assert.True(dlg.transform.Find("InfoDetail").gameObject.activeSelf);

		// Bob's page, from the members' tab: its news tab, then its basic info again.
		Transform grid = MembersTab(server, dlg, me, me + 1);
		Click(grid.GetComponentsInChildren<UILabel>(true).First(l => l.text == "Bob").transform.parent.Find("Button_News").GetComponent<UIButtonEx>());
		GuildMemberNewsDlg news = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>("Guild_MemberNews2");
		UIToggle basicTab = Button<UIToggle>(news, "Tab/Checkbox_BasicInfo"), newsTab = Button<UIToggle>(news, "Tab/Checkbox_News");
		Click(newsTab);
		server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_GET_REQ);
		Click(basicTab);
		Assert.Equal((true, false), (basicTab.value, newsTab.value));
		Assert.True(news.transform.Find("BasicInfo").gameObject.activeSelf);
		Click(Button<UIButton>(news, "Win/Button_Close"));
		Click(Button<UIButton>(dlg, "Win/Button_Close"));

		// The lobby's chat: its guild tab, then its all tab.
		GameHarness.RunFrames(90, () => UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME).Visible);
		PressLobbyButton("Btn_OpenChat");
		ChatDlg chat = UIFormManager.Instance.FindUIForm<ChatDlg>(ChatDlg.UI_NAME);
		UIToggle all = Button<UIToggle>(chat, "Tab/Checkbox_ChatAll"), guildChat = Button<UIToggle>(chat, "Tab/Checkbox_ChatGuild");
		Click(guildChat);
		Assert.Equal((false, true), (all.value, guildChat.value));
		Click(all);
		Assert.Equal((true, false), (all.value, guildChat.value));
		Assert.Equal(ChatManager.eChatType.CT_ALL, ChatManager.Instance.ChatViewType);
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
