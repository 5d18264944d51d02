using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BattleJobsMoreTests
{
	[Fact]
	public void GivingUpTheRtsQuestSendsItsLostResultWhoseAnswerShowsItAndLeavesTheQuestOpen()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		BattleJobsTests.RtsQuest(server);
		GameHarness.RunFrames(30, () => false);

		// The battle scene's quest event object, whose quest talk the give-up hides (the repository
		// holds no scenes); then the HUD's menu, its end-battle button and the confirmation's yes.
		new UnityEngine.GameObject("UIEventQuest").AddComponent<UIEventQuest>();
		AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>(AttackMainPvPDlg.UI_NAME);
		Assert.NotNull(hud);
		BattleJobsTests.Button(hud, "Button_Menu").SendMessage("OnClick");
		PvPMenuPopUpDlg menu = UIFormManager.Instance.FindUIForm<PvPMenuPopUpDlg>("AttackMain_PVP_MenuPopup");
		BattleJobsTests.Button(menu, "Button_EndBattle").SendMessage("OnClick");
		SpecialMsgBoxDlg box = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
		box.UIObject.transform.FindChild("Button_Type2").FindChild("Button_Yes").gameObject.SendMessage("OnClick");

		GameHarness.RunFrames(600, () => server.Unread > 0);
		GS_QUEST_BATTLE_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ).GetPacket<GS_QUEST_BATTLE_RESULT_SET_REQ>();
		Assert.Equal(0, result.Complete);

		// The server's answer shows the lost battle's result; the quest stays open.
		server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME) != null,
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_QUEST_COMPLETE_ACK, new GS_QUEST_COMPLETE_ACK { QuestPackageKind = 3, QuestGroupKind = 1, QuestKind = 1, Complete = 0 }));
		Assert.NotNull(UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME));
		Assert.False(NrTSingleton<QuestManager>.Instance.IsComplete(3, 1, 1));
	}

	[Fact]
	public void TheGmsTestBattlePlacesEachComputersBuildingsMeasuresItsRunAndShowsTheRecordsAtItsEnd()
	{
		using GameHarness.GameServer server = GameHarness.Lobby(100);

		// The GM button's list: its test battle plays map 83 with four computers and the map's
		// natural seat; the map, then its minimap, load, and each computer has its palace and
		// barrack where the map's rows put them.
		BattleRecordTests.Click(UIFormManager.Instance.FindUIForm<GMButtonDlg>("GMButton").UIObject.transform.Find("Button_GM"));
		BattleRecordTests.Click(UIFormManager.Instance.FindUIForm<GMListDlg>("GMList").UIObject.transform.Find("Button_Event15"));
		BattleJobsTests.BattleSceneObjects.Make();
		Assert.Empty(LobbyMenuMoreTests.Errors(() =>
		{
			GameHarness.RunFrames(600, () => SimBattleStage.simulator?.curSimFrame > 0);
			Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
			Assert.Equal((short)83, room.MapUnique);
			Assert.Equal(5, room.GetPlayerList().Count);
			Assert.Equal("map83", PvpMiniMap.Instance.UiMiniMap.spriteName);
			for (long uid = -2; uid >= -5; --uid)
			{
				Assert.Single(room.GetUserUnitList(uid), u => u.Kind == GameDef.KIND_PALACE);
				Assert.Single(room.GetUserUnitList(uid), u => u.Kind == 10);
			}

			// The 180 seconds of the run, in frames of a quarter second: the computers build
			// farms; a sample each second (the lowest frame rate is kept from the 62nd on), a
			// stretch saved after each minute, each with the eight placed buildings at least;
			// then the result dialog with the records, whose OK goes on to the teams' results.
			PVP_BattleResultDlg result = null;
			for (int i = 0; i < 1000 && result?.Visible != true; ++i)
			{
				EngineLoop.RunFrame(0.25f);
				result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
			}
			Assert.True(result?.Visible);
			for (long uid = -2; uid >= -5; --uid)
				Assert.Contains(room.GetUserUnitList(uid), u => u.Kind == 0);
			Transform records = result.UIObject.transform.Find("TestCode");
			Assert.True(records.gameObject.activeSelf);
			Assert.StartsWith("Min time:62.0 ", records.Find("Label_RecordList").GetComponent<UILabel>().text);
			Assert.All(records.Find("Label_building_num").GetComponent<UILabel>().text.Split('/'), n => Assert.True(int.Parse(n) >= 8));
			result.UIObject.transform.Find("CenterAnchor/Info/CloseButton/CloseButton").gameObject.SendMessage("OnClick");
			GameHarness.RunFrames(30, () => false);
			Assert.True(UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("pvp_battleresultall2")?.Visible);
		}));
	}

	[Fact]
	public void TheMadeRoomsCloseLeavesItAsksForTheRoomListsFirstPageAndShowsTheStrategyPanelAgain()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		PVP_FreeRoomDlg room = BattleJobsTests.MadeRoom(server);

		BattleJobsTests.Button(room, "Button_Close").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PVP_LEAVEROOM_REQ);
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PVP_ROOMLIST_REQ).GetPacket<GS_PVP_ROOMLIST_REQ>().i32CurPage);
		// The room is gone; the strategy panel it was opened from shows again.
		Assert.False(room.Visible);
		Assert.True(UIFormManager.Instance.FindUIForm<LobbyStrategyDlg>(string.Empty).Visible);
	}

	[Fact]
	public void TheWonRtsQuestsResultOkLeavesForTheLobby()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		// The quest's entry puts his palace and barrack, and the enemy's palace beside the barrack.
		Simulator.Simulator sim = BattleJobsTests.RtsQuest(server,
			new TARGET_QUEST_BUILD_INFO { TeamNumber = 1, i32BuildKind = GameDef.KIND_PALACE, i64IDX = 1, i16Cell_X = 10, i16Cell_Y = 10, i32Level = 1 },
			new TARGET_QUEST_BUILD_INFO { TeamNumber = 1, i32BuildKind = 10, i64IDX = 2, i16Cell_X = 14, i16Cell_Y = 10, i32Level = 1 },
			new TARGET_QUEST_BUILD_INFO { TeamNumber = 2, i32BuildKind = GameDef.KIND_PALACE, i64IDX = 3, i16Cell_X = 18, i16Cell_Y = 10, i32Level = 1 });

		// He makes three archers at his barrack; they bring the enemy's palace down and the won
		// quest's result goes out.
		MainCameraController.CamMain.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Transform archer = PvpCommandTests.Ranked.MakeCell(sim.battleRoom.GetUserUnitList(me).Single(u => u.Kind == 10), 1005);
		for (int i = 0; i < 3; ++i)
			GameHarness.Press(archer);
		GameHarness.RunFrames(3000, () => sim.isEndSim && server.Unread > 0);
		Assert.Equal(sim.battleRoom.GetPlayer(me).teamID, sim.battleRoom.winTeam);
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ).GetPacket<GS_QUEST_BATTLE_RESULT_SET_REQ>().Complete);

		// The server's answer shows the result, whose OK leaves for the lobby.
		server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME) != null,
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_QUEST_COMPLETE_ACK, new GS_QUEST_COMPLETE_ACK { QuestPackageKind = 3, QuestGroupKind = 1, QuestKind = 1, Complete = 1 }));
		PVP_BattleResultDlg result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
		Assert.Empty(LobbyMenuMoreTests.Errors(() =>
		{
			result.UIObject.transform.Find("CenterAnchor/Info/CloseButton/CloseButton").gameObject.SendMessage("OnClick");
			GameHarness.RunFrames(300, () => { GameHarness.LobbyScene(); return GameHarness.LobbyMainOpen(); });
		}));
		Assert.True(GameHarness.LobbyMainOpen());
	}
}
