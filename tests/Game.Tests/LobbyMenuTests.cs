using System.Collections.Generic;
using System.Linq;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

/// <summary>The lobby's menus, each from its button in the lobby, with the server's replies.</summary>
[Collection("Game")]
public class LobbyMenuTests
{
	internal static T Button<T>(UIForm form, string path) where T : Component
	{
		return form.transform.Find(path).GetComponent<T>();
	}

	internal static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
	}

	/// <summary>Lobby scene objects the job's dialogs look up by name (scenes are not shipped), made blank.</summary>
	internal static void SceneObjects(params string[] names)
	{
		foreach (string name in names)
			if (GameObject.Find(name) == null)
				Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
	}

	[Fact]
	public void MissionsShowTheServersProgressAndTheirRewardButtonsClaimThem()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		LobbyMainDlg lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
		const string Main = "TopLeft/BtnGrid/MainMission/";
		const string Sub = "TopLeft/BtnGrid/SubMission/";
		// The resource counters that a reward moves belong to the make-unit dialog, which binds its help buttons to it.
		SceneObjects("UIEventUnitInfo", "UIEventCash");

		// The server: main mission 1 (three sieges) reached, random mission 101 (1000 plundered) reached.
		server.Reply(() => Button<UILabel>(lobby, Sub + "Button_Text/Label_MissionTextNum").text != "",
			GameHarness.Packet(ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 100 }),
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_MISSION_INFO_UPDATE_NFY, new GS_SIEGE_MISSION_INFO_UPDATE_NFY { IsEnable = true, Kind = 1, i32Value = 3 }),
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY, new GS_SIEGE_RANDOM_MISSION_INFO_UPDATE_NFY { Kind = 101, Value = 1200 }));
		Assert.Equal("[00FF0C]3/3", Button<UILabel>(lobby, Main + "Button_Text/Label_MissionTextNum").text);
		Assert.Equal("[00FF0C]1,200/1,000", Button<UILabel>(lobby, Sub + "Button_Text/Label_MissionTextNum").text);

		// The main mission's reward: the claim goes out, and the answer moves on to mission 2.
		Click(Button<UIButtonEx>(lobby, Main + "Button_GetReward/Sprite_Reward"));
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_REQ).GetPacket<GS_SIEGE_MISSION_COMPLETE_REQ>().Kind);
		server.Reply(() => Button<UILabel>(lobby, "TopRight/Cash/Label_Cash").text == "20",
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_ACK, new GS_SIEGE_MISSION_COMPLETE_ACK { Cash = 20, Gold = 100, IsComplete = true, Kind = 1, i32Value = 3 }));
		Assert.Equal("[00FFF4]0/5", Button<UILabel>(lobby, Main + "Button_Text/Label_MissionTextNum").text);

		// The random mission's reward: claimed, and its row goes until the server gives the next.
		Click(Button<UIButtonEx>(lobby, Sub + "Button_GetReward/Sprite_Reward"));
		Assert.Equal(101, server.Expect(ePACKET_ID.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ).GetPacket<GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ>().Kind);
		server.Reply(() => Button<UILabel>(lobby, "TopRight/Score/Label_ExploitScore").text == "30",
			GameHarness.Packet(ePACKET_ID.GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK, new GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK { Cash = 20, Gold = 100, Exploit = 30, Kind = 101 }));
		Assert.False(lobby.transform.Find("TopLeft/BtnGrid/SubMission").gameObject.activeSelf);
	}

	/// <summary>
	/// A lobby object picked as the camera's raycast hands it on; frames run until the camera has
	/// moved to it (or back), when the lobby opens the object's panel.
	/// </summary>
	static void Pick(GameObject target)
	{
		GlobalFunc.Get_LobbyCameraController().gameObject.SendMessage("SelectLobbyObj", target);
		GameHarness.RunFrames(90, () => !LobbyStage.lobby.IsNowCameraMove());
	}

	/// <summary>The game's quit prompt, null until it is first asked.</summary>
	internal static SpecialPanel_ExitDlg ExitPrompt()
	{
		return UIFormManager.Instance.FindUIForm<SpecialPanel_ExitDlg>(SpecialPanel_ExitDlg.FORM_NAME);
	}

	/// <summary>The back key, pressed for one frame.</summary>
	internal static void Escape()
	{
		Input.SimulateKeyDown(KeyCode.Escape);
		EngineLoop.RunFrame(1f / 30f);
	}

	/// <summary>With no window left, Esc asks to leave; the prompt's no keeps the game.</summary>
	internal static void EscAsksToLeaveAndNoKeepsTheGame()
	{
		Escape();
		Assert.True(ExitPrompt().Visible);
		Click(ExitPrompt().UIObject.transform.Find("Button_Type2/Button_No"));
		Assert.False(ExitPrompt().Visible);
		Assert.False(EngineLoop.QuitRequested);
	}

	static bool LobbyShown()
	{
		GameHarness.RunFrames(90, () => !LobbyStage.lobby.IsNowCameraMove());
		return LobbyStage.lobby.GetLobbyState() == Lobby.eLobbyState.Idle && UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME).Visible;
	}

	[Fact]
	public void ThePickedLobbyObjectsOpenTheirPanelsAndBackReturnsToTheLobby()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Transform table = GameObject.Find("lobby_table").transform;

		// The castle table: the lobby's main dialog gives way to the castle panel, whose back
		// button returns to it.
		Pick(table.Find("lobby_obj_04").gameObject);
		Assert.Equal(Lobby.eLobbyState.OpenCastle, LobbyStage.lobby.GetLobbyState());
		Assert.False(UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME).Visible);
		Click(Button<UIButtonEx>(UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(LobbyCastleDlg.UI_NAME), "TopRight/Back"));
		Assert.True(LobbyShown());

		// The strategy table the same way.
		Pick(table.Find("lobby_obj_05").gameObject);
		Assert.Equal(Lobby.eLobbyState.OpenStrategy, LobbyStage.lobby.GetLobbyState());
		Click(Button<UIButtonEx>(UIFormManager.Instance.FindUIForm<LobbyStrategyDlg>(LobbyStrategyDlg.UI_NAME), "TopRight/Back"));
		Assert.True(LobbyShown());

		// The record board: the battle record opens on the siege records' first page, and its
		// close button returns to the lobby.
		Pick(GameObject.Find("lobby_obj").transform.Find("lobby_obj_03").gameObject);
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PLUNDER_RESULT_GET_REQ).GetPacket<GS_PLUNDER_RESULT_GET_REQ>().page);
		Click(Button<UIButton>(UIFormManager.Instance.FindUIForm<New_BattleRecordDlg>(New_BattleRecordDlg.UI_NAME), "Win/CloseButton"));
		Assert.True(LobbyShown());

		// The lord standing by the table (the general table's first slot, 1030): his half info
		// opens on him, and its back button returns to the lobby.
		Dictionary<string, GameObject> generals = new Dictionary<string, GameObject>();
		LobbyStage.lobby.GeneralSettingForLobbyTutorial(generals);
		Pick(generals["General007"]);
		Assert.Equal(Lobby.eLobbyState.OpenGeneralInfo, LobbyStage.lobby.GetLobbyState());
		// (The lobby opens it on the next frame.)
		GameHarness.RunFrames(2, () => false);
		GeneralInfoHalfDlg general = UIFormManager.Instance.FindUIForm<GeneralInfoHalfDlg>(GeneralInfoHalfDlg.UI_NAME);
		Assert.True(general.Visible);
		Click(Button<UIButtonEx>(general, "TopRight/Back"));
		Assert.True(LobbyShown());
	}

	/// <summary>The lobby's main-dialog button of that name, pressed.</summary>
	internal static void PressLobbyButton(string name)
	{
		LobbyMainDlg lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
		Click(lobby.UIObject.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == name));
	}

	static FRIEND_INFO Friend(long uid, string name, int grade, byte application, int pvpGrade)
	{
		return new FRIEND_INFO { i64FriendUID = uid, szNickName = name.ToCharArray(), i32Grade = grade, i8Application = application, i32PVPGrade = pvpGrade };
	}

	[Fact]
	public void FriendsListRecommendAndSearchFromTheServerAndApplyAcceptAndGradeGoOut()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		PressLobbyButton("Button_Friend");
		FriendDlg dlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
		const string Friends = "FriendListContent/FriendListDragPanel/Grid_FriendList/";
		const string Waiting = "RecommendFriendContent/L/WaitingFriendDragPanel/Grid_RecommendList/";
		const string Recommended = "RecommendFriendContent/R/RecommendFriendDragPanel/Grid_RecommendList/";

		// The friend tab, on as the dialog starts, asks for the list; the server gives a friend of
		// the highest PvP grade (27) and an application to the player.
		Assert.Equal((int)FriendManager.eListGetType.LGT_FRIEND_UI_OPEN, server.Expect(ePACKET_ID.GS_FRIEND_LIST_GET_REQ).GetPacket<GS_FRIEND_LIST_GET_REQ>().i32Type);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Exists(f => f.i64FriendUID == 71),
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_LIST_GET_ACK, new GS_FRIEND_LIST_GET_ACK { i32Cnt = 2, i32Type = 1 },
				Friend(71, "Hwarang", 2, 1, 27), Friend(72, "Baekje", 0, 0, 1)));
		Assert.Equal("Hwarang", Button<UILabel>(dlg, Friends + "FriendList_0/Info/Label_Name").text);
		Assert.Equal("Icon_Grade_27", Button<UISprite>(dlg, Friends + "FriendList_0/Info2/ScoreInfo2/Sprite_Icon_Score2").spriteName);

		// The other tab asks for recommendations; the waiting application shows with the server's.
		Click(Button<UIToggle>(dlg, "Tab/Grid/RecommendFriend"));
		server.Expect(ePACKET_ID.GS_FRIEND_RECOMMAND_LIST_GET_REQ);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetRecommandList().Count == 1,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_RECOMMAND_LIST_GET_ACK, new GS_FRIEND_RECOMMAND_LIST_GET_ACK { i32Cnt = 1 }, Friend(73, "Silla", 0, 0, 0)));
		Assert.Equal("Baekje", Button<UILabel>(dlg, Waiting + "WaitingFriendList_0/Info/Label_Name").text);
		Assert.Equal("Silla", Button<UILabel>(dlg, Recommended + "RecommendFriendList_0/Info/Label_Name").text);

		// Applying to the recommended player: the request names it, and the answer moves it to the
		// waiting rows.
		Click(Button<UIButtonEx>(dlg, Recommended + "RecommendFriendList_0/Btn_AddFriend/sprite_bg"));
		Assert.Equal(73, server.Expect(ePACKET_ID.GS_FRIEND_APPLICATION_SET_REQ).GetPacket<GS_FRIEND_APPLICATION_SET_REQ>().i64TargetUID);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetApplicationList().Count == 1,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_APPLICATION_SET_ACK, new GS_FRIEND_APPLICATION_SET_ACK(), Friend(73, "Silla", 0, 1, 0)));
		Assert.Equal("1/10", Button<UILabel>(dlg, "RecommendFriendContent/L/Label_RequestNum").text);
		// Its waiting row's close takes the application back.
		Click(Button<UIButtonEx>(dlg, Waiting + "WaitingFriendList_1/Btn_Close/sprite_close"));
		Assert.Equal(73, server.Expect(ePACKET_ID.GS_FRIEND_REJECT_REQ).GetPacket<GS_FRIEND_REJECT_REQ>().i64TargetUID);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetApplicationList().Count == 0,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_REJECT_ACK, new GS_FRIEND_REJECT_ACK { i64TargetUID = 73 }));
		Assert.DoesNotContain(dlg.GetComponentsInChildren<UILabel>(true), l => l.text == "Silla");

		// Accepting the application: the player becomes a new friend, whose grade the close sets
		// to normal.
		Click(Button<UIButtonEx>(dlg, Waiting + "WaitingFriendList_0/Btn_OK/sprite_bg"));
		Assert.Equal(72, server.Expect(ePACKET_ID.GS_FRIEND_ACCEPT_REQ).GetPacket<GS_FRIEND_ACCEPT_REQ>().i64TargetUID);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 2,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_ACCEPT_ACK, new GS_FRIEND_ACCEPT_ACK { i64TargetUID = 72 }));
		Assert.Equal("Baekje", Button<UILabel>(dlg, Friends + "FriendList_1/Info/Label_Name").text);

		// A search by name: the found player is the one recommendation.
		CustomUIInput search = Button<CustomUIInput>(dlg, "RecommendFriendContent/R/Btn_Search/Sprite_Inputbg");
		search.value = "Goguryeo";
		search.Submit();
		Assert.Equal("Goguryeo", new string(server.Expect(ePACKET_ID.GS_FRIEND_USER_SEARCH_REQ).GetPacket<GS_FRIEND_USER_SEARCH_REQ>().szNickName).TrimEnd('\0'));
		server.Reply(() => dlg.GetComponentsInChildren<UILabel>(true).Any(l => l.text == "Goguryeo"),
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_USER_SEARCH_ACK, new GS_FRIEND_USER_SEARCH_ACK(), Friend(74, "Goguryeo", 0, 0, 1)));

		// Opened again, the friend tab's list holds the new friend, whose grade the close sets to normal.
		Click(Button<UIButton>(dlg, "Win/Button_Close"));
		PressLobbyButton("Button_Friend");
		dlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
		server.Expect(ePACKET_ID.GS_FRIEND_LIST_GET_REQ);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 2,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_LIST_GET_ACK, new GS_FRIEND_LIST_GET_ACK { i32Cnt = 2, i32Type = 1 },
				Friend(71, "Hwarang", 2, 1, 27), Friend(72, "Baekje", 1, 0, 1)));
		// The other tab and back to the friend tab, one tap each: the other tab turns off and the
		// friend tab asks for its list again.
		UIToggle friendTab = Button<UIToggle>(dlg, "Tab/Grid/FriendList"), recommendTab = Button<UIToggle>(dlg, "Tab/Grid/RecommendFriend");
		Click(recommendTab);
		Click(friendTab);
		Assert.Equal((true, false), (friendTab.value, recommendTab.value));
		server.Expect(ePACKET_ID.GS_FRIEND_LIST_GET_REQ);
		Click(Button<UIButton>(dlg, "Win/Button_Close"));
		GS_FRIEND_GRADE_SET_REQ grade = server.Expect(ePACKET_ID.GS_FRIEND_GRADE_SET_REQ).GetPacket<GS_FRIEND_GRADE_SET_REQ>();
		Assert.Equal(72, grade.i64FriendUID);
		Assert.Equal((int)FriendManager.eFriendGradeType.FGT_NORMAL, grade.i32Grade);
	}

	static GS_CHAT_ACK ChatLine(long uid, string name, string msg, long time)
	{
		return new GS_CHAT_ACK { SenderUID = uid, SenderName = name.PadRight(21, '\0').ToCharArray(), Msg = msg.PadRight(100, '\0').ToCharArray(), iTime = time, ChatType = (int)ChatManager.eChatType.CT_ALL };
	}

	/// <summary>The "name: line" of each row the chat dialog's list shows, in order.</summary>
	static string[] ChatLines(ChatDlg dlg)
	{
		List<string> lines = new List<string>();
		foreach (Transform row in dlg.transform.Find("DragPanel/ChatGrid"))
		{
			if (!row.gameObject.activeSelf)
				continue;
			Transform line = row.Find("NormalChat");
			lines.Add(line.Find("Label_name").GetComponent<UILabel>().text + ": " + line.Find("Label_chat").GetComponent<UILabel>().text);
		}
		return lines.ToArray();
	}

	[Fact]
	public void ChatFromTheLobbySendsTheTypedLineAndShowsTheServersLines()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;

		// The lobby's chat button opens the full chat dialog.
		PressLobbyButton("Btn_OpenChat");
		ChatDlg dlg = UIFormManager.Instance.FindUIForm<ChatDlg>(ChatDlg.UI_NAME);
		Assert.True(dlg.Visible);

		// A typed line sent with the return key (the send button is wired to the same submit in
		// the prefab) goes to all.
		CustomUIInput input = dlg.transform.Find("InputContents/Input").GetComponent<CustomUIInput>();
		input.value = "Hello all";
		input.Submit();
		GS_CHAT_REQ req = server.Expect(ePACKET_ID.GS_CHAT_REQ).GetPacket<GS_CHAT_REQ>();
		Assert.Equal("Hello all", TKString.NEWString(req.ChatStr));
		Assert.Equal((byte)ChatManager.eChatType.CT_ALL, req.ChatType);

		// Another player's line, then the echo of the player's own: both join the list in order.
		server.Reply(() => ChatLines(dlg).Length == 2,
			GameHarness.Packet(ePACKET_ID.GS_CHAT_ACK, ChatLine(me + 1, "Bob", "Hi there", 100)),
			GameHarness.Packet(ePACKET_ID.GS_CHAT_ACK, ChatLine(me, "Me", "Hello all", 101)));
		Assert.Equal(new[] { "[fdefd8][ Bob ][-]: [fdefd8]Hi there[-]", "[fdefd8][ Me ][-]: [fdefd8]Hello all[-]" }, ChatLines(dlg));

		// The send button: with nothing typed it sends nothing; a typed line goes out.
		UIButtonEx send = Button<UIButtonEx>(dlg, "InputContents/Button_ChatEnter");
		Click(send);
		input.value = "Bye";
		Click(send);
		Assert.Equal("Bye", TKString.NEWString(server.Expect(ePACKET_ID.GS_CHAT_REQ).GetPacket<GS_CHAT_REQ>().ChatStr));

		// A line with a word of the block list does not go out.
		ValtaNix.NDataGenericLoader.LoadResources("[Table]\n1\tdarn\t*\n", NrTSingleton<BaseTable.TableFiltering>.Instance, () => new BaseTable.NrFilteringInfo());
		try
		{
			input.value = "Oh darn";
			Click(send);
			Assert.Throws<System.TimeoutException>(() => server.Expect(ePACKET_ID.GS_CHAT_REQ));
		}
		finally
		{
			ValtaNix.NDataGenericLoader.LoadResources("[Table]\n", NrTSingleton<BaseTable.TableFiltering>.Instance, () => new BaseTable.NrFilteringInfo());
		}
	}

	internal static char[] Name(string name)
	{
		return name.PadRight(21, '\0').ToCharArray();
	}

	/// <summary>The first control of that name under the transform, however deep.</summary>
	internal static Transform Child(Transform parent, string name)
	{
		return parent.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
	}

	[Fact]
	public void AGuildlessPlayerListsTheGuildsOpensOnesInfoAndAppliesToIt()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();

		// The lobby's guild object: the guild dialog opens on the guild list, which the server fills.
		Pick(GameObject.Find("lobby_obj").transform.Find("lobby_obj_01").gameObject);
		GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
		Assert.Equal(0, server.Expect(ePACKET_ID.GS_NEWGUILD_LIST_REQ).GetPacket<GS_NEWGUILD_LIST_REQ>().i16CurPageNum);
		const string Row = "GuildList/DragPanel_GuildList/GuildListGrid/GuildList01/OtherGuild/";
		UILabel name = Button<UILabel>(dlg, Row + "GuildInfo/Label_Name");
		server.Reply(() => name.text == "Eagles",
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_LIST_ACK, new GS_NEWGUILD_LIST_ACK { i16MaxPageNum = 1, i16GuildListNum = 1 },
				new NEWGUILD_LIST_INFO { i64GuildID = 900, strGuildName = Name("Eagles"), i16CurGuildNum = 3, isRecruit = 1 }));
		Assert.Equal("3", Button<UILabel>(dlg, Row + "MemeberNum/Label_Num").text);

		// Its row's info button: the guild's details, then its join button asks to enter.
		Click(Button<UIButtonEx>(dlg, Row + "Button_More"));
		Assert.Equal(900, server.Expect(ePACKET_ID.GS_NEWGUILD_DETAILINFO_REQ).GetPacket<GS_NEWGUILD_DETAILINFO_REQ>().i64GuildID);
		UILabel title = Button<UILabel>(dlg, "InfoDetail/Left/Label_Name");
		server.Reply(() => title.text == "Eagles",
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_DETAILINFO_ACK, new GS_NEWGUILD_DETAILINFO_ACK { i64GuildID = 900, i16Level = 1, strGuildName = Name("Eagles"), i16CurMemberNum = 3, i16MaxMemberNum = 30, isRecruit = 1 }));
		Click(Button<UIButtonEx>(dlg, "InfoDetail/btn_enter"));
		Assert.Equal(900, server.Expect(ePACKET_ID.GS_NEWGUILD_APPLICANT_INFO_REQ).GetPacket<GS_NEWGUILD_APPLICANT_INFO_REQ>().applicantGuildID);

		// The server: the player is in no guild; confirmed, the application goes to that guild.
		server.Reply(() => false,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_APPLICANT_INFO_ACK, new GS_NEWGUILD_APPLICANT_INFO_ACK { applicantGuildID = 900, applicantGuildName = Name("Eagles") }));
		ConfirmMessage();
		Assert.Equal(900, server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_APPLY_REQ).GetPacket<GS_NEWGUILD_MEMBER_APPLY_REQ>().i64GuildID);
		server.Reply(() => NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(NrTSingleton<CUser>.Instance.UID) != null,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_APPLY_ACK, new GS_NEWGUILD_MEMBER_APPLY_ACK { strGuildName = Name("Eagles"), ApplicantInfo = new NEWGUILDMEMBER_APPLICANT_INFO { i64PersonID = NrTSingleton<CUser>.Instance.UID } }));
	}

	internal static NEWGUILDMEMBER_INFO Member(long uid, string name, GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK rank)
	{
		return new NEWGUILDMEMBER_INFO { i64PersonID = uid, strCharName = Name(name), ui8MemberRank = (byte)rank };
	}


	internal static void ConfirmMessage()
	{
		GameHarness.RunFrames(30, () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1")?.Visible == true);
		Click(Child(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1").transform, "Button_Yes"));
	}

	/// <summary>
	/// The player's guild as the server sends it (its members, then its applicants), then the
	/// lobby's guild object, which opens the guild's info that the server's details fill.
	/// </summary>
	internal static GuildDlg OpenOwnGuild(GameHarness.GameServer server, short members, short applicants, params object[] records)
	{
		NewGuildManager guild = NrTSingleton<NewGuildManager>.Instance;
		server.Reply(() => guild.GetMemberCount() == members,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_INFO_ACK, new GS_NEWGUILD_INFO_ACK { i16NumGuildMembers = members, i16NumGuildApplicants = applicants, i64GuildID = 900, strGuildName = Name("Eagles"), i16MaxMemberNum = 30 }, records));
		Pick(GameObject.Find("lobby_obj").transform.Find("lobby_obj_01").gameObject);
		GuildDlg dlg = UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4);
		Assert.Equal(900, server.Expect(ePACKET_ID.GS_NEWGUILD_DETAILINFO_REQ).GetPacket<GS_NEWGUILD_DETAILINFO_REQ>().i64GuildID);
		UILabel title = Button<UILabel>(dlg, "InfoDetail/Left/Label_Name");
		server.Reply(() => title.text == "Eagles",
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_DETAILINFO_ACK, new GS_NEWGUILD_DETAILINFO_ACK { i64GuildID = 900, i16Level = 1, strGuildName = Name("Eagles"), i16CurMemberNum = members, i16MaxMemberNum = 30 }));
		return dlg;
	}

	/// <summary>The guild dialog's members' tab, which the server's details of those members fill: its grid.</summary>
	internal static Transform MembersTab(GameHarness.GameServer server, GuildDlg dlg, params long[] members)
	{
		Click(Button<UIToggle>(dlg, "CheckBox/Guild_grid/Checkbox_memberList"));
		server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ);
		Transform grid = dlg.transform.Find("DragPanel_GuildMemberList/GuildMemberListGrid");
		NewGuildManager guild = NrTSingleton<NewGuildManager>.Instance;
		server.Reply(() => members.All(uid => grid.GetComponentsInChildren<UILabel>(true).Any(l => l.text == guild.GetMemberInfoFromPersonID(uid)?.GetCharName())),
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK, new GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK { Num = members.Length },
				members.Select(uid => (object)new NEWGUID_MEMBER_DETAIL_INFO { i64PersonID = uid }).ToArray()));
		return grid;
	}

	[Fact]
	public void AGuildMasterTakesAnApplicantInRanksAndDischargesMembersSendsAPushAndDisbands()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		NewGuildManager guild = NrTSingleton<NewGuildManager>.Instance;

		// The player's guild as the server sends it: the player its master, Bob a member, Cara
		// applying; the lobby's guild object opens its info.
		GuildDlg dlg = OpenOwnGuild(server, 2, 1,
				Member(me, "Me", GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER),
				Member(me + 1, "Bob", GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MEMBER),
				new NEWGUILDMEMBER_APPLICANT_INFO { i64PersonID = me + 2, strCharName = Name("Cara") });

		// The info's push button (a master's): the typed message goes to the guild.
		Click(Button<UIButtonEx>(dlg, "InfoDetail/btn_Push"));
		GuildSendPushDlg push = UIFormManager.Instance.FindUIForm<GuildSendPushDlg>("guild_sendpush");
		Button<UIInput>(push, "Input_Message").value = "Siege at nine";
		Click(Button<UIButton>(push, "Guild_SendPush_Button_Yes"));
		Assert.Equal("Siege at nine", TKString.NEWString(server.Expect(ePACKET_ID.GS_NEWGUILD_SEND_PUSH_REQ).GetPacket<GS_NEWGUILD_SEND_PUSH_REQ>().szPushText));
		server.Reply(() => guild.GetSendPushCount() == 1,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_SEND_PUSH_ACK, new GS_NEWGUILD_SEND_PUSH_ACK { sendPushCount = 1, sendPushTime = PublicMethod.GetServerCurTime() }));

		// The applicants' tab: Cara's row takes her in, and the answer makes her a member.
		Click(Button<UIToggle>(dlg, "CheckBox/Guild_grid/Checkbox_joinList"));
		Assert.True(server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ).GetPacket<GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ>().isApplicant);
		server.Reply(() => Button<UIButtonEx>(dlg, "DragPanel_JoinerList/JoinerListGrid/JoinMemberList01/Btn_OK").data != null,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK, new GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK { Num = 1 }, new NEWGUID_MEMBER_DETAIL_INFO { i64PersonID = me + 2 }));
		Click(Button<UIButtonEx>(dlg, "DragPanel_JoinerList/JoinerListGrid/JoinMemberList01/Btn_OK"));
		GS_NEWGUILD_MEMBER_JOIN_REQ join = server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ).GetPacket<GS_NEWGUILD_MEMBER_JOIN_REQ>();
		Assert.Equal((me + 2, (byte)1), (join.i64PersonID_NewMember, join.bApprove));
		server.Reply(() => guild.GetMemberCount() == 3,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_JOIN_ACK, new GS_NEWGUILD_MEMBER_JOIN_ACK { i64PersonID_NewMember = me + 2, bApprove = 1, strName_NewMember = Name("Cara"), NewGuildMemberInfo = Member(me + 2, "Cara", GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_NEW), i64CurGuildID = 900 }));

		// The members' tab; Bob's news button opens his page: its news tab asks for his news, its
		// manage button sets his rank.
		Transform grid = MembersTab(server, dlg, me, me + 1, me + 2);
		Transform bob = grid.GetComponentsInChildren<UILabel>(true).First(l => l.text == "Bob").transform.parent;
		Click(bob.Find("Button_News").GetComponent<UIButtonEx>());
		GuildMemberNewsDlg news = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>("Guild_MemberNews2");
		Click(Button<UIToggle>(news, "Tab/Checkbox_News"));
		Assert.Equal(me + 1, server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_GET_REQ).GetPacket<GS_NEWGUILD_MEMBER_NEWS_GET_REQ>().targetID);
		Click(bob.Find("Button_News").GetComponent<UIButtonEx>());
		Click(Button<UIButtonEx>(news, "BasicInfo/BtnGrid/btn_ManageMember"));
		GuildMemberSettingDlg setting = UIFormManager.Instance.FindUIForm<GuildMemberSettingDlg>("guild_membersetting2");
		Click(Button<UIToggle>(setting, "MemberSetting/SettingGrid/Checkbox_Leader"));
		Click(Button<UIButton>(setting, "MemberSetting/OKButton"));
		GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ rank = server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ).GetPacket<GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ>();
		Assert.Equal((me + 1, (byte)GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER), (rank.i64PersonID_ChangeRank, rank.i8NewRank));
		server.Reply(() => guild.GetMemberInfoFromPersonID(me + 1).GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK, new GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK { i64PersonID_ChangeRank = me + 1, i8NewRank = (sbyte)GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER }));

		// The setting dialog's out button, confirmed, discharges him.
		Click(Button<UIButtonEx>(news, "BasicInfo/BtnGrid/btn_ManageMember"));
		Click(Button<UIButton>(setting, "OutSetting/OutButton"));
		ConfirmMessage();
		Assert.Equal(me + 1, server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ).GetPacket<GS_NEWGUILD_MEMBER_DISCHARGE_REQ>().i64DischargePersonID);
		server.Reply(() => guild.GetMemberInfoFromPersonID(me + 1) == null,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_ACK, new GS_NEWGUILD_MEMBER_DISCHARGE_ACK { i64DischargePersonID = me + 1 }));
		Click(Button<UIButton>(news, "Win/Button_Close"));

		// The master's own page: its out button, confirmed, disbands the guild.
		Transform mine = grid.GetComponentsInChildren<UILabel>(true).First(l => l.text == "Me").transform.parent;
		Click(mine.Find("Button_News").GetComponent<UIButtonEx>());
		Click(Button<UIButton>(news, "BasicInfo/BtnGrid/btn_out"));
		ConfirmMessage();
		server.Expect(ePACKET_ID.GS_NEWGUILD_DELETE_REQ);
		server.Reply(() => guild.GetGuildID() == 0, GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_DELETE_ACK, new GS_NEWGUILD_DELETE_ACK()));
	}

	[Fact]
	public void RankingFromTheLobbyClaimsTheRewardAndShowsThePvpAndSiegeRankingsTheServerSends()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;

		// The player's territory, as the server sends it at login (the overview shows its score).
		server.Reply(() => NrTSingleton<CUser>.Instance.DayPlayTimeMinute == 42,
			GameHarness.Packet(ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Score = 1500, DayPlayTimeMinute = 42 }));

		// The lobby's ranking button: the overview asks for the reward state; the server has one
		// unclaimed, so the claim button shows.
		PressLobbyButton("Button_Ranking");
		Ranking_TotalDlg total = UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>("Ranking_Total");
		Assert.Equal("1500", Button<UILabel>(total, "Center/ContentsGrid/Castle/MyInfo/Label_CastleRanking").text);
		server.Expect(ePACKET_ID.GS_RANKING_REWARD_INFO_GET_REQ);
		server.Reply(() => NrTSingleton<RankingRewardManager>.Instance.IsExistRankingReward(),
			GameHarness.Packet(ePACKET_ID.GS_RANKING_REWARD_INFO_GET_NFY, new GS_RANKING_REWARD_INFO_GET_NFY { i32Count = 1 }, new RANKING_REWARD_INFO { i32Grade = 1, i32Rank = 3 }));
		Transform claim = total.transform.Find("Button_RankingBonus"), claimed = total.transform.Find("Button_RankingBonus_Fail");
		Assert.True(claim.gameObject.activeSelf);
		Assert.False(claimed.gameObject.activeSelf);

		// The claim goes out; the server's answer marks it taken and the button gives way.
		Click(claim.GetComponent<UIButtonEx>());
		server.Expect(ePACKET_ID.GS_RANKING_REWARD_SET_REQ);
		server.Reply(() => claimed.gameObject.activeSelf,
			GameHarness.Packet(ePACKET_ID.GS_RANKING_REWARD_SET_ACK, new GS_RANKING_REWARD_SET_ACK { i32Count = 1 }, new RANKING_REWARD_INFO { i32Grade = 1, i32Rank = 3, byIsRewardGet = 1 }));
		Assert.False(claim.gameObject.activeSelf);

		// The PvP ranking (the player, ungraded, has no bracket): its top tab shows the server's list.
		Click(total.transform.Find("Center/ContentsGrid/Strategy").GetComponent<UIButtonEx>());
		PvP_RankingDlg pvp = UIFormManager.Instance.FindUIForm<PvP_RankingDlg>("PvP_Ranking2");
		Click(Button<UIToggle>(pvp, "CheckBox/Checkbox_Top200"));
		server.Expect(ePACKET_ID.GS_PVP_TOP_RANKING_REQ);
		server.Reply(() => pvp.GetComponentsInChildren<UILabel>(true).Any(l => l.text == "Goguryeo"),
			GameHarness.Packet(ePACKET_ID.GS_PVP_TOP_RANKING_ACK, new GS_PVP_TOP_RANKING_ACK { i32TotalCount = 1 },
				new PVP_RANKING_INFO { i64UID = me + 3, i32Rank = 1, szNickName = Name("Goguryeo"), i32Grade = 1, i32LeaguePoint = 120 }));

		// Its arrow leads to the siege ranking, on the player's battlefield, which the server's
		// list fills.
		Click(pvp.transform.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == "Btn_Next"));
		RankingDlg ranking = UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New");
		server.Expect(ePACKET_ID.GS_PLUNDER_RANKING_GET_REQ);
		const string Rows = "DragPanel_Common/CommonGrid/Ranking_List_One_New";
		server.Reply(() => NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().Count() == 2,
			GameHarness.Packet(ePACKET_ID.GS_PLUNDER_RANKING_GET_ACK, new GS_PLUNDER_RANKING_GET_ACK { i32TotalCnt = 2 },
				new PLUNDER_RANGKING_INFO { i64UserID = me + 1, szNickName = Name("Hwarang"), i32Score = 980 },
				new PLUNDER_RANGKING_INFO { i64UserID = me + 2, szNickName = Name("Baekje"), i32Score = 900 }));
		Assert.Equal("Hwarang", Button<UILabel>(ranking, Rows + "01/OtherInfo/UserInfo/Label_Name").text);
		Assert.Equal("Baekje", Button<UILabel>(ranking, Rows + "02/OtherInfo/UserInfo/Label_Name").text);
		Assert.False(ranking.transform.Find(Rows + "03").gameObject.activeSelf);
	}

	[Fact]
	public void SettingsFromTheLobbySwitchSoundInvitesPushAndQuality()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		GameSetting setting = NrTSingleton<GameSetting>.Instance;
		string[] kept = { "SFX", "SOUND", "InviteSetting", "QualitySetting" };
		try
		{
			// The device's settings as a first start leaves them: all on, the middle quality.
			foreach (string key in kept)
				PlayerPrefs.DeleteKey(key);
			setting.Load();

			// The lobby's settings button: the window's switches show the settings.
			PressLobbyButton("Button_GameSetting");
			GameSetting_NewDlg dlg = UIFormManager.Instance.FindUIForm<GameSetting_NewDlg>(GameSetting_NewDlg.FORM_NAME);
			Assert.True(dlg.Visible);
			Assert.True(Button<UIToggle>(dlg, "Win/Checkbox_PUSH_BUILD").value);
			Assert.True(Button<UIToggle>(dlg, "Win/Checkbox_QT_MEDIUM").value);

			// Sound effects, invites and the building works' push switched off: as the window
			// closes the device keeps the first two and the server is told all the push flags.
			Click(Button<UIToggle>(dlg, "Win/Checkbox_SFX"));
			Click(Button<UIToggle>(dlg, "Win/Checkbox_Invite"));
			Click(Button<UIToggle>(dlg, "Win/Checkbox_PUSH_BUILD"));
			Assert.False(setting.get_sfx());
			Click(Button<UIButtonEx>(dlg, "Win/CloseButton"));
			byte[] sent = server.Expect(ePACKET_ID.GS_GAMESETTING_SET_REQ).GetPacket<GS_GAMESETTING_SET_REQ>().push;
			Assert.Equal(new byte[] { 1, 0, 1, 1, 1, 1, 1, 1 }, sent);
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_GAMESETTING_SET_ACK, new GS_GAMESETTING_SET_ACK()));
			Assert.False(setting.get_push(GameSetting.ePushType.PUSH_BUILD));
			setting.Load();
			Assert.Equal((false, true, false), (setting.get_sfx(), setting.get_music(), setting.get_invite()));

			// A tap on the current quality keeps it on; the high quality: the window closes, the
			// quality's packs load and the lobby comes back, with the quality kept.
			PressLobbyButton("Button_GameSetting");
			Click(Button<UIToggle>(dlg, "Win/Checkbox_QT_MEDIUM"));
			Assert.True(Button<UIToggle>(dlg, "Win/Checkbox_QT_MEDIUM").value);
			Click(Button<UIToggle>(dlg, "Win/Checkbox_QT_HIGH"));
			Assert.False(Button<UIToggle>(dlg, "Win/Checkbox_QT_MEDIUM").value);
			Assert.False(dlg.Visible);
			bool left = false;
			GameHarness.RunFrames(300, () =>
				{
					GameHarness.LobbyScene();
					left |= LobbyStage.lobby == null;
					return left && LobbyStage.lobby != null && LobbyStage.isLoadComplete;
				});
			Assert.True(left && LobbyStage.lobby != null && LobbyStage.isLoadComplete);
			Assert.Equal((int)QualityManager.eQualityType.QT_HIGH, PlayerPrefs.GetInt("QualitySetting"));
			Assert.Equal(QualityManager.eQualityType.QT_HIGH, MonoBehaviourSingleTon<QualityManager>.Instance.GetQualityType());
		}
		finally
		{
			foreach (string key in kept)
				PlayerPrefs.DeleteKey(key);
			setting.Load();
		}
	}

	[Fact]
	public void AGmsButtonOpensTheCommandListWhoseMissionCommandTheServerAnswersAndTheGestureTheDebugLog()
	{
		using GameHarness.GameServer server = GameHarness.Lobby(100);

		// A GM's lobby shows the GM button; it opens the command list.
		GMButtonDlg button = UIFormManager.Instance.FindUIForm<GMButtonDlg>("GMButton");
		Assert.True(button.Visible);
		Click(Button<UIButton>(button, "Button_GM"));
		GMListDlg list = UIFormManager.Instance.FindUIForm<GMListDlg>("GMList");
		Assert.True(list.Visible);

		// The mission command: main mission 2 asked for, the server's answer makes it the lobby's.
		Button<UIInput>(list, "Button_Event34/Input_MissionType").value = "1";
		Button<UIInput>(list, "Button_Event34/Input_QusetUnique").value = "2";
		Click(Button<UIButton>(list, "Button_Event34"));
		Assert.Equal(2, server.Expect(ePACKET_ID.GS_GM_SIEGE_MISSION_CHANGE_REQ).GetPacket<GS_GM_SIEGE_MISSION_CHANGE_REQ>().i32Kind);
		server.Reply(() => NrTSingleton<CSiegeMission>.Instance.GetEnableSiegeMission().Kind == 2,
			GameHarness.Packet(ePACKET_ID.GS_GM_SIEGE_MISSION_CHANGE_ACK, new GS_GM_SIEGE_MISSION_CHANGE_ACK { i32Kind = 2, i32Value = 1 }));
		Assert.Equal("[00FFF4]1/5", Button<UILabel>(UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME), "TopLeft/BtnGrid/MainMission/Button_Text/Label_MissionTextNum").text);

		// The debug gesture, touches of four, two, three and four fingers, opens the debug log.
		foreach (int fingers in GameDef.DEBUG_TOUCH_NUM)
		{
			for (int i = 0; i < fingers; ++i)
				Input.SimulateTouch(new Vector2(100 + 50 * i, 100));
			GameHarness.RunFrames(2, () => false);
		}
		Assert.True(UIFormManager.Instance.FindUIForm<GmDebugDlg>(GmDebugDlg.UI_NAME)?.Visible);
	}

	[Fact]
	public void ANewPlayersLobbyAsksTheNicknameThenItsTutorialLeadsToTheCastle()
	{
		using GameHarness.GameServer server = GameHarness.Lobby(userStatus: 100, tutorialStatus: 0);
		LobbyTutorial tutorial = NrTSingleton<LobbyTutorial>.Instance;
		Transform table = GameObject.Find("lobby_table").transform;

		// A new player's lobby opens on the nickname entry; the tutorial waits for the name.
		CharacterNameInsertDlg name = UIFormManager.Instance.FindUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2");
		Assert.True(name.Visible);
		Assert.Equal(0, tutorial.TutoStatus);
		name.transform.Find("InputText").GetComponent<CustomUIInput>().value = "Hansol";
		Click(name.transform.Find("Button_OK"));
		GS_NICKNAME_SET_REQ nick = server.Expect(ePACKET_ID.GS_NICKNAME_SET_REQ).GetPacket<GS_NICKNAME_SET_REQ>();

		// Named, the tutorial's first step tells the server its new status and leaves only the
		// castle to pick.
		server.Reply(() => tutorial.TutoStatus == 100, GameHarness.Packet(ePACKET_ID.GS_NICKNAME_SET_ACK, new GS_NICKNAME_SET_ACK { NickName = nick.NickName }));
		// The answer names the player on the PvP main screen and on the territory HUD.
		Assert.Equal(string.Format("Hansol({0})", GlobalFunc.GetPVPGradeText(0)), Button<UILabel>(UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6"), "01.TopLeft/Name/Label_Name").text);
		Assert.Equal("Hansol", Button<UILabel>(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9"), "01.TopLeft/Name/Label_Name").text);
		GS_TUTORIAL_STATUS_SET_REQ step = server.Expect(ePACKET_ID.GS_TUTORIAL_STATUS_SET_REQ).GetPacket<GS_TUTORIAL_STATUS_SET_REQ>();
		Assert.Equal((0, 100), (step.before_value, step.after_value));
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_TUTORIAL_STATUS_SET_ACK, new GS_TUTORIAL_STATUS_SET_ACK { value = 100 }));
		Assert.True(tutorial.IsTutorialPlaying);
		Pick(table.Find("lobby_obj_05").gameObject);
		Assert.Equal(Lobby.eLobbyState.Idle, LobbyStage.lobby.GetLobbyState());

		// The castle picked: the tutorial ends there and tells the server it is done.
		Pick(table.Find("lobby_obj_04").gameObject);
		Assert.Equal(Lobby.eLobbyState.OpenCastle, LobbyStage.lobby.GetLobbyState());
		step = server.Expect(ePACKET_ID.GS_TUTORIAL_STATUS_SET_REQ).GetPacket<GS_TUTORIAL_STATUS_SET_REQ>();
		Assert.Equal((100, 700), (step.before_value, step.after_value));
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_TUTORIAL_STATUS_SET_ACK, new GS_TUTORIAL_STATUS_SET_ACK { value = 700 }));
		Assert.False(tutorial.IsTutorialPlaying);
		Click(Button<UIButtonEx>(UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(LobbyCastleDlg.UI_NAME), "TopRight/Back"));
		Assert.True(LobbyShown());
	}

	[Fact]
	public void AMapAchievementReachedInBattleIsClaimedFromTheLobbysAchievements()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		PVP_NormalMapAchieveManager records = NrTSingleton<PVP_NormalMapAchieveManager>.Instance;

		// The server's map records at login: three wins in four normal battles on map 1, where
		// three wins earn a reward.
		server.Reply(() => records.Is_Complete_Achieve(1, 0, 2),
			GameHarness.Packet(ePACKET_ID.GS_PVP_MAP_ACHIEVELIST_GET_NFY, new GS_PVP_MAP_ACHIEVELIST_GET_NFY { i32TotalCount = 1 },
				new PVP_MAP_ACHIEVE_INFO { byBattleType = 2, i32MapKind = 1, i32PlayCount = 4, i32WinCount = 3 }));

		// The lobby scene's click targets of the achievement rows and closes (the repository holds
		// no scenes).
		if (GameObject.Find("UIEventAchievement") == null)
			new GameObject("UIEventAchievement").AddComponent<UIEventAchievement>();
		SceneObjects("UIEventCommon");

		// The lobby's achievement button; the normal battles' tab shows the reward to take.
		PressLobbyButton("Button_Achievement");
		PvPAchievementDlg dlg = UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("questachievement_new3");
		Click(Button<UIToggle>(dlg, "Checkbox_NormalBattle"));
		Transform row = Child(dlg.transform, "Normal");
		UIButtonEx reward = row.Find("RewardGet_Button").GetComponent<UIButtonEx>();
		UISprite star = row.Find("Star/Grid").GetChild(2).GetComponent<UISprite>();
		Assert.True(reward.isEnabled);
		Assert.Equal("Icon_Star_Empty", star.spriteName);

		// The claim names the map, the kind of battle and the reward; the answer gives the gems
		// and the row's reward is taken.
		Click(reward);
		GS_PVP_MAP_ACHIEVE_COMPLETE_REQ req = server.Expect(ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_REQ).GetPacket<GS_PVP_MAP_ACHIEVE_COMPLETE_REQ>();
		Assert.Equal((1, (byte)2, (byte)0, 3), (req.i32UsemapKind, req.byBattleType, req.byRewardType, req.i32CurrValue));
		server.Reply(() => !reward.isEnabled,
			GameHarness.Packet(ePACKET_ID.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK, new GS_PVP_MAP_ACHIEVE_COMPLETE_ACK { i32Cash = 10, byBattleType = 2, byIsComplete = 1, i32UsemapKind = 1, i32UIIndex = req.i32UIIndex }));
		Assert.True(records.Is_Complete_Reward(1, 0, 2));
		Assert.Equal("Icon_Star", star.spriteName);
		Assert.Equal(10, NrTSingleton<CUser>.Instance.Cash);
	}

	[Fact]
	public void EscClosesEachWindowOpenedFromTheLobbyAndTheNextEscAsksToLeave()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		LobbyMainDlg lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
		// A window's request is answered, which takes the loading spinner off it.
		System.Action<ePACKET_ID, byte[]> answer = (request, ack) => { server.Expect(request); server.Reply(() => !UIFormManager.Instance.FindUIForm<LoadingAniDlg>("LoadingAni").Visible, ack); };
		// Esc stays off from a prompt that an earlier test left open (the flag outlives a logout).
		UIUtil.DisableEsc = false;
		SceneObjects("UIEventCommon", "UIEventAchievement");
		// The server's roulette, a running event, which the lobby offers once it opens again, and
		// a general in the general table.
		GS_ROULETTE_GET_NFY wheel = new GS_ROULETTE_GET_NFY { ticketNum = 1 };
		HeroShopTests.Prizes(wheel.reward, 10, false);
		EVENT_INFO gems = new EVENT_INFO { EventIdx = 1, StartTime = PublicMethod.GetServerCurTime() - 3600, EndTime = PublicMethod.GetServerCurTime() + 86400 };
		"gem_event".ToCharArray().CopyTo(gems.EventCode, 0);
		GS_USER_GENERAL_TABLE_GET_ACK table = new GS_USER_GENERAL_TABLE_GET_ACK();
		table.i32Slot[1] = HeroShopTests.General.i32UnitKind;
		server.Reply(() => NrTSingleton<CUser>.Instance.roulette_Init && NrTSingleton<EventInfoManager>.Instance.GetCount() == 1 && NrTSingleton<CUser>.Instance.GetUserGeneralList().Count == 1,
			GameHarness.Packet(ePACKET_ID.GS_ROULETTE_GET_NFY, wheel), GameHarness.Packet(ePACKET_ID.GS_EVENTINFO_NFY, new GS_EVENTINFO_NFY { Count = 1 }, gems),
			GameHarness.Packet(ePACKET_ID.GS_USER_GENERAL_TABLE_GET_ACK, table), GameHarness.Packet(ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { UnitCnt = 1 }, HeroShopTests.General));
		Dictionary<string, GameObject> generals = new Dictionary<string, GameObject>();
		LobbyStage.lobby.GeneralSettingForLobbyTutorial(generals);

		// Each window from its lobby button (the market before the events, which the lobby offers
		// after it), the general list's row, an event's join, a lobby object or the guild's search: Esc
		// closes it and asks nothing, and the lobby is back, or the window it was opened over, which
		// the next entry (opened already: under) closes in turn.
		System.Action under = () => { };
		(System.Action open, System.Func<UIForm> window)[] windows = {
			(() => Click(System.Array.Find(lobby.UIObject.GetComponentsInChildren<UIButton>(true), b => b.name == "Button_Coupon")), () => UIFormManager.Instance.FindUIForm<CouponInputDlg>("couponinput")),
			(() => PressLobbyButton("Button_GameSetting"), () => UIFormManager.Instance.FindUIForm<GameSetting_NewDlg>(GameSetting_NewDlg.FORM_NAME)),
			(() => { PressLobbyButton("Button_Ranking"); Click(UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>("Ranking_Total").transform.Find("Center/ContentsGrid/Strategy")); },
				() => UIFormManager.Instance.FindUIForm<PvP_RankingDlg>("PvP_Ranking2")),
			(() => { PressLobbyButton("Button_Ranking"); Click(UIFormManager.Instance.FindUIForm<Ranking_TotalDlg>("Ranking_Total").transform.Find("Center/ContentsGrid/Castle")); },
				() => UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New")),
			(() => Click(lobby.transform.Find("BottomRight/Button_Market/Button_Market")), () => UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>()),
			(() => Click(lobby.transform.Find("TopRight/Cash/BuyButton")), () => UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>()),
			(() => { Click(lobby.transform.Find("TopLeft/BtnGrid/Btn_Event/Btn_Event")); answer(ePACKET_ID.GS_RANKING_EVENT_RANKNG_GET_REQ, GameHarness.Packet(ePACKET_ID.GS_RANKING_EVENT_RANKNG_GET_ACK, new GS_RANKING_EVENT_RANKNG_GET_ACK()));
				Click(System.Array.Find(UIFormManager.Instance.FindUIForm<EventDlg>("Events2").UIObject.GetComponentsInChildren<UIButtonEx>(), b => b.name == "Button_Join" && b.transform.parent.name == "General")); },
				() => UIFormManager.Instance.FindUIForm<EventDetailDlg>("Events_Detail")),
			(under, () => UIFormManager.Instance.FindUIForm<EventDlg>("Events2")),
			(() => Click(lobby.transform.Find("BottomLeft/Btn_Grid/Button_PvpContents")), () => UIFormManager.Instance.FindUIForm<PVPContentsMenuDlg>(PVPContentsMenuDlg.FORM_NAME)),
			(() => Click(lobby.transform.Find("TopRight/Score/BuyButton")), () => UIFormManager.Instance.FindUIForm<ExploitBoostInfoDlg>("PVP_MyExploitBoostInfo")),
			(() => { PressLobbyButton("Button_GeneralList"); Click(UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>().transform.Find("Bottom/Lobby_GeneralSelect/Lobby_GeneralSelect")); },
				() => UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>()),
			(under, () => UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>()),
			(() => Click(lobby.transform.Find("BottomLeft/Btn_Grid/Button_RunesBag")), () => UIFormManager.Instance.FindUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME)),
			(() => PressLobbyButton("Button_attendence"), () => UIFormManager.Instance.FindUIForm<AttendanceDlg>(AttendanceDlg.UI_NAME)),
			(() => Click(lobby.transform.Find("TopLeft/BtnGrid/Btn_Roulette/Btn_Roulette")), () => UIFormManager.Instance.FindUIForm<RouletteDlg>()),
			(() => PressLobbyButton("Button_Achievement"), () => UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("questachievement_new3")),
			(() => PressLobbyButton("Btn_OpenChat"), () => UIFormManager.Instance.FindUIForm<ChatDlg>(ChatDlg.UI_NAME)),
			(() => { Pick(GameObject.Find("lobby_obj").transform.Find("lobby_obj_01").gameObject); answer(ePACKET_ID.GS_NEWGUILD_LIST_REQ, GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_LIST_ACK, new GS_NEWGUILD_LIST_ACK()));
				Click(UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4).transform.Find("GuildList/Btn_SearchGuild")); }, () => UIFormManager.Instance.FindUIForm<GuildSearchDlg>("GuildSearch_New")),
			(under, () => UIFormManager.Instance.FindUIForm<GuildDlg>(GuildDlg.FORM_NAME4)),
			(() => { Pick(generals["General007"]); GameHarness.RunFrames(2, () => false); }, () => UIFormManager.Instance.FindUIForm<GeneralInfoHalfDlg>(GeneralInfoHalfDlg.UI_NAME)),
		};
		for (int i = 0; i < windows.Length; ++i)
		{
			(System.Action open, System.Func<UIForm> window) = windows[i];
			open();
			Assert.True(window().Visible, window().name);
			Escape();
			Assert.False(window().Visible, window().name);
			Assert.True(ExitPrompt() == null || !ExitPrompt().Visible, window().name);
			Assert.True(i + 1 < windows.Length && windows[i + 1].open == under ? windows[i + 1].window().Visible : LobbyShown(), window().name);
		}

		EscAsksToLeaveAndNoKeepsTheGame();
		Assert.True(GameHarness.LobbyMainOpen());
		// The event ends: the server's list is empty again (the stand-in's login sends none).
		server.Reply(() => NrTSingleton<EventInfoManager>.Instance.GetCount() == 0, GameHarness.Packet(ePACKET_ID.GS_EVENTINFO_NFY, new GS_EVENTINFO_NFY()));
	}
}
