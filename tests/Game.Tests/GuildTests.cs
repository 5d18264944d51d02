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

	/// <summary>
	/// The game server's side of one connection kept for the whole visit (GameHarness.Serve closes
	/// its own after each call, and the dialog's requests would go nowhere in between): what the
	/// game sends is read back, and replies are written as the server writes them.
	/// </summary>
	private static NEWGUILDMEMBER_INFO Member(long uid, string name, NewGuildDefine.eNEWGUILD_MEMBER_RANK rank, int contribute)
	{
		return new NEWGUILDMEMBER_INFO { i64PersonID = uid, strCharName = name.PadRight(21, '\0').ToCharArray(), ui8MemberRank = (byte)rank, i32ContributeLP = contribute };
	}

	private static string[] MemberRowNames(GuildDlg dlg)
	{
		Transform grid = dlg.transform.Find("DragPanel_GuildMemberList/GuildMemberListGrid");
		List<string> names = new List<string>();
		foreach (Transform row in grid)
		{
			if (!row.gameObject.activeSelf)
				continue;
			Transform line = row.Find("Mine").gameObject.activeSelf ? row.Find("Mine") : row.Find("Other");
			names.Add(line.Find("Label_Name").GetComponent<UILabel>().text);
		}
		return names.ToArray();
	}

	[Fact]
	public void GuildInfoFillsTheGuildDialogsNameAndMemberRowsAndADischargeTakesTheMemberOff()
	{
		GameHarness.StartGame();
		long me = NrTSingleton<CUser>.Instance.UID;

		// The player's guild as the server sends it: the header, then its members and applicants.
		GS_NEWGUILD_INFO_ACK info = new GS_NEWGUILD_INFO_ACK { i16NumGuildMembers = 3, i16NumGuildApplicants = 1, i64GuildID = 900, i16MaxMemberNum = 30 };
		info.strGuildName = "Eagles".PadRight(21, '\0').ToCharArray();
		GameHarness.Serve(60, () => NrTSingleton<NewGuildManager>.Instance.GetMemberCount() == 3,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_INFO_ACK, info,
				Member(me, "Me", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER, 500),
				Member(me + 1, "Bob", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MEMBER, 300),
				Member(me + 2, "Cara", NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MEMBER, 100),
				new NEWGUILDMEMBER_APPLICANT_INFO { i64PersonID = me + 3 }));
		Assert.Equal(900, NrTSingleton<NewGuildManager>.Instance.GetGuildID());
		Assert.Equal("Eagles", NrTSingleton<NewGuildManager>.Instance.GetGuildName());

		// The territory HUD, as the territory stage opens it; its guild button (wired in the
		// prefab, which the repository lacks, to the form's handler by name) opens the guild
		// dialog on the guild's info, which asks the server for the guild's details.
		using GameHarness.GameServer server = new GameHarness.GameServer();
		MainDlg main = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
		main.gameObject.SendMessage("OnClickGuildUIOpen");
		GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
		Assert.True(dlg.Visible);
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_DETAILINFO_REQ);

		// The answer names the guild.
		GS_NEWGUILD_DETAILINFO_ACK detail = new GS_NEWGUILD_DETAILINFO_ACK { i64GuildID = 900, i16Level = 1, i16CurMemberNum = 3, i16MaxMemberNum = 30 };
		detail.strGuildName = info.strGuildName;
		UILabel name = dlg.transform.Find("InfoDetail/Left/Label_Name").GetComponent<UILabel>();
		server.Reply(() => name.text == "Eagles", GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_DETAILINFO_ACK, detail));
		Assert.Equal("Eagles", name.text);

		// The member tab asks for the members' details; with them, a row for each member, the
		// master (the player, on the player's own line) first.
		dlg.transform.Find("CheckBox/Guild_grid/Checkbox_memberList").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ);
		server.Reply(() => MemberRowNames(dlg).Length == 3,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK, new GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK { Num = 3 },
				new NEWGUID_MEMBER_DETAIL_INFO { i64PersonID = me }, new NEWGUID_MEMBER_DETAIL_INFO { i64PersonID = me + 1 }, new NEWGUID_MEMBER_DETAIL_INFO { i64PersonID = me + 2 }));
		Assert.Equal(new[] { "Me", "Bob", "Cara" }, MemberRowNames(dlg));
		Assert.True(dlg.transform.Find("DragPanel_GuildMemberList/GuildMemberListGrid").GetChild(1).Find("Mine").gameObject.activeSelf);

		// Bob is discharged: he leaves the guild and the list.
		server.Reply(() => MemberRowNames(dlg).Length == 2,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_ACK, new GS_NEWGUILD_MEMBER_DISCHARGE_ACK { i64DischargePersonID = me + 1 }));
		Assert.Null(NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(me + 1));
		Assert.Equal(new[] { "Me", "Cara" }, MemberRowNames(dlg));
	}
}

[Collection("Game")]
public class BoardTests
{
	private static STORYCHAT_INFO Post(long id, string name, string msg)
	{
		return new STORYCHAT_INFO { i64ChatID = id, szNickName = name.PadRight(21, '\0').ToCharArray(), szChatMsg = msg.PadRight(100, '\0').ToCharArray(), i16UserLevel = 1 };
	}

	private static byte[] Page(params STORYCHAT_INFO[] posts)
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

	[Fact]
	public void BoardShowsTheServersPostsAndAWrittenPostJoinsTheTopAfterItsAck()
	{
		GameHarness.StartGame();
		GameHarness.UIRoot();
		// The player signed in as "Me" (the board tells the player's own posts by name).
		NrTSingleton<CUser>.Instance.Set(new GS_LOGIN_ACK { UserID = NrTSingleton<CUser>.Instance.UID, MasterLevel = 1, NickName = "Me".ToCharArray() });
		// The scene's event objects the board binds its buttons to by name (blank here).
		foreach (string name in new string[] { "UIEventFriend", "UIEventCommon" })
		{
			if (GameObject.Find(name) == null)
				UnityEngine.Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
		}

		// The territory HUD's board button (wired in the prefab to the form's handler by name)
		// asks for the first page and opens the board.
		using GameHarness.GameServer server = new GameHarness.GameServer();
		MainDlg main = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New9", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UIButton board = main.transform.Find("Button_Board").GetComponent<UIButton>();
		board.onClick.Add(new EventDelegate(main, "OnClickBoardUIOpen"));
		board.gameObject.SendMessage("OnClick");
		GS_STORYCHAT_GET_REQ get = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ).GetPacket<GS_STORYCHAT_GET_REQ>();
		Assert.Equal(1, get.Page);
		BoardDlg dlg = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New");
		Assert.True(dlg.Visible);

		server.Reply(() => Rows(dlg).Length == 2, Page(Post(20, "Bob", "Hi all"), Post(10, "Cara", "Good game")));
		Assert.Equal(new[] { "Bob: Hi all", "Cara: Good game" }, Rows(dlg));

		// The write dialog (as the board's write button's scene handler opens it): the player
		// types a post and confirms; the request carries it.
		// Its text field's label is wired in the prefab, which the repository lacks.
		Transform field = TsLoaderManager.Instance.Load_Object("prefabs/ui/Board_Write_New").transform.Find("Input_Content");
		field.GetComponent<CustomUIInput>().label = field.Find("Label").GetComponent<UILabel>();
		BoardWriteDlg write = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		write.WriteType = BoardWriteDlg.eWriteType.BOARD;
		write.transform.Find("Input_Content").GetComponent<CustomUIInput>().value = "Hello board";
		write.transform.Find("Button_Confirm").gameObject.SendMessage("OnClick");
		GS_STORYCHAT_SET_REQ set = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_SET_REQ).GetPacket<GS_STORYCHAT_SET_REQ>();
		Assert.Equal("Hello board", TKString.NEWString(set.szCharMsg));

		// The ACK closes the write dialog and asks for the first page again, which now starts
		// with the player's post.
		server.Reply(() => !write.Visible, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_SET_ACK, new GS_STORYCHAT_SET_ACK { CommentID = 30 }));
		Assert.False(write.Visible);
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ);
		server.Reply(() => Rows(dlg).Length == 3, Page(Post(30, "Me", "Hello board"), Post(20, "Bob", "Hi all"), Post(10, "Cara", "Good game")));
		Assert.Equal(30, NrTSingleton<CStoryChat>.Instance.GetStoryChatInfo(0).ChatID);
		Assert.Equal(new[] { "Me: Hello board", "Bob: Hi all", "Cara: Good game" }, Rows(dlg));
	}
}
