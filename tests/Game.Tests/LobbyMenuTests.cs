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
	static T Button<T>(UIForm form, string path) where T : Component
	{
		return form.transform.Find(path).GetComponent<T>();
	}

	static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
	}

	/// <summary>Lobby scene objects the job's dialogs look up by name (scenes are not shipped), made blank.</summary>
	static void SceneObjects(params string[] names)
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
	}

	/// <summary>The lobby's main-dialog button of that name, pressed.</summary>
	static void PressLobbyButton(string name)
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

		// The friend tab asks for the list; the server gives a friend and an application to the player.
		Click(Button<UIToggle>(dlg, "Tab/Grid/FriendList"));
		Assert.Equal((int)FriendManager.eListGetType.LGT_FRIEND_UI_OPEN, server.Expect(ePACKET_ID.GS_FRIEND_LIST_GET_REQ).GetPacket<GS_FRIEND_LIST_GET_REQ>().i32Type);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 1,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_LIST_GET_ACK, new GS_FRIEND_LIST_GET_ACK { i32Cnt = 2, i32Type = 1 },
				Friend(71, "Hwarang", 2, 1, 2), Friend(72, "Baekje", 0, 0, 1)));
		Assert.Equal("Hwarang", Button<UILabel>(dlg, Friends + "FriendList_0/Info/Label_Name").text);
		Assert.Equal("Icon_Grade_2", Button<UISprite>(dlg, Friends + "FriendList_0/Info2/ScoreInfo2/Sprite_Icon_Score2").spriteName);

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
		Click(Button<UIToggle>(dlg, "Tab/Grid/FriendList"));
		server.Expect(ePACKET_ID.GS_FRIEND_LIST_GET_REQ);
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 2,
			GameHarness.Packet(ePACKET_ID.GS_FRIEND_LIST_GET_ACK, new GS_FRIEND_LIST_GET_ACK { i32Cnt = 2, i32Type = 1 },
				Friend(71, "Hwarang", 2, 1, 2), Friend(72, "Baekje", 1, 0, 1)));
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

		// The lobby's chat button opens the full chat dialog, whose prefab is saved hidden (the
		// repository's placeholder stands in; the chat opens it only when hidden).
		TsLoaderManager.Instance.Load_Object("prefabs/ui/" + ChatDlg.UI_NAME).SetActive(false);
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
	}
}
