using System;
using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class TerritoryJobsTests
{
	const int Farm = 0;
	const int Bank = 3;
	const int Barrack = 10;
	const int Palace = 15;

	[Fact]
	public void CastleButtonEntersTheTerritoryWithItsBuildingsTheHudAndTheBuildList()
	{
		using GameHarness.GameServer server = EnterTerritory(
			new BUILD_INFO { i32BuildKind = Bank, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 },
			new BUILD_INFO { i32BuildKind = Barrack, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 });

		Assert.Equal(Scene.Type.TERRITORY, Scene.CurScene);
		TerritoryMap map = NrTSingleton<TerritoryMap>.Instance;
		Assert.True(BuildingAt(30, 30));
		Assert.True(map.GetCell(33, 33).Block);
		Assert.True(BuildingAt(20, 24));
		Assert.True(map.GetCell(21, 25).Block);
		Assert.True(BuildingAt(40, 24));
		Assert.True(map.GetCell(42, 26).Block);
		Assert.True(Hud().Visible);
		// The stage's interface is loaded to its end: the build list waits for the market button.
		Assert.NotNull(UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6"));

		// The barrack's panel hides the HUD's bottom bars; its close button brings them back.
		((CTerritoryBuilding)Territory("GetBuilding", 103L)).buildingObj.baseGO.SendMessage("OnClick");
		Transform bottom = Hud().UIObject.transform.Find("03.BottomLeft");
		Assert.False(bottom.gameObject.activeSelf);
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("Win/Btn_Close").gameObject.SendMessage("OnClick");
		Assert.True(bottom.gameObject.activeSelf);
		Assert.Null(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj);
	}

	[Fact]
	public void EscClosesTheBuildListOpenedFromTheHudAndTheNextEscAsksToLeave()
	{
		using GameHarness.GameServer server = EnterTerritory();
		// Esc stays off from a prompt that an earlier test left open (the flag outlives a logout).
		UIUtil.DisableEsc = false;

		// The market button's build list takes the HUD's place; Esc closes it and the HUD is back.
		Hud().UIObject.transform.Find("06.BottomRight/Button_Market").gameObject.SendMessage("OnClick");
		BuildSelectDlg list = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
		Assert.True(list.Visible);
		Assert.False(Hud().Visible);
		LobbyMenuTests.Escape();
		Assert.False(list.Visible);
		Assert.True(LobbyMenuTests.ExitPrompt() == null || !LobbyMenuTests.ExitPrompt().Visible);
		Assert.True(Hud().Visible);

		// With no window left, the next Esc asks to leave; its no keeps the game in the territory.
		LobbyMenuTests.EscAsksToLeaveAndNoKeepsTheGame();
		Assert.Equal(Scene.Type.TERRITORY, Scene.CurScene);
		Assert.True(Hud().Visible);
	}

	[Fact]
	public void HudsLobbyButtonGoesToTheLobbyOnceThePvpQuestIsDoneAndElseStartsItAfterItsBox()
	{
		// The login says the quest that opens PvP (1.1.5) is done: the button goes to the lobby.
		using (GameHarness.GameServer server = EnterTerritory())
		{
			Hud().UIObject.transform.Find("02.TopRight/Button_GotoLobby").gameObject.SendMessage("OnClick");
			Assert.Empty(LobbyMenuMoreTests.Faults(() => GameHarness.RunFrames(300, () => { GameHarness.LobbyScene(); return Scene.CurScene == Scene.Type.LOBBY && GameHarness.LobbyMainOpen(); })));
			Assert.Equal(Scene.Type.LOBBY, Scene.CurScene);
			Assert.True(GameHarness.LobbyMainOpen());
		}

		// A login with no quest done: the box, and its yes asks to enter that quest; the territory stays.
		using (GameHarness.GameServer server = EnterTerritory(new string[0], 0, 5000, new BUILD_INFO[0]))
		{
			Hud().UIObject.transform.Find("02.TopRight/Button_GotoLobby").gameObject.SendMessage("OnClick");
			Func<MessageBoxDlg> box = () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1");
			GameHarness.RunFrames(30, () => box() != null && box().Visible);
			box().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
			GS_QUEST_BATTLE_ENTER_REQ enter = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_ENTER_REQ).GetPacket<GS_QUEST_BATTLE_ENTER_REQ>();
			Assert.Equal("001.01.005", QuestManager.MakeCode(enter.QuestPackageKind, enter.QuestGroupKind, enter.QuestKind));
			Assert.Equal(Scene.Type.TERRITORY, Scene.CurScene);
		}
	}

	[Fact]
	public void FarmsCollectFillsTheRiceOnTheHudAndItsAccelerateBuysABoostForGems()
	{
		// The palace's store holds 20,000 rice.
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO[] { new BUILD_INFO { i32BuildKind = Farm, i64IDX = 102, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UPDATE_USER_CASH_NFY, new GS_UPDATE_USER_CASH_NFY { cashNum = 500 }));

		// The player taps the farm, then its collect button.
		CTerritoryBuilding farm = (CTerritoryBuilding)Territory("GetBuilding", 102L);
		farm.buildingObj.baseGO.SendMessage("OnClick");
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_CollectCoin/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		Assert.Equal(102, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_PRODUCTION_REQ).GetPacket<GS_PRODUCTION_REQ>().BIDX);

		// The server's answer: the store now holds 5,600 rice.
		server.Reply(() => (int)Territory("GetRice") == 5600,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_PRODUCTION_ACK, new GS_PRODUCTION_ACK { BIDX = 102, TotalResourceCnt = 5600, AddCoolect = 1, LastCoolect = 1 }));
		Assert.Equal(5600, (int)Territory("GetRice"));
		Assert.Equal(5600f / 20000f, Hud().trans_resource.Find("ProgressBar_Resource1").GetComponent<UISlider>().value, 3);

		// The collect let go of the farm; tapped again, its accelerate button offers a boost for its
		// 20 gems; the yes buys it.
		farm.buildingObj.baseGO.SendMessage("OnClick");
		panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Acceleration/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		Func<CashNoticeDlg> notice = () => UIFormManager.Instance.FindUIForm<CashNoticeDlg>();
		GameHarness.RunFrames(30, () => notice() != null && notice().Visible);
		notice().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
		GS_FARM_ACCELERATE_REQ boost = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_FARM_ACCELERATE_REQ).GetPacket<GS_FARM_ACCELERATE_REQ>();
		Assert.Equal(102, boost.buildID);
		Assert.Equal(20, boost.useCash);
		long now = PublicMethod.GetServerCurTime();
		server.Reply(() => farm.isAccelerate(PublicMethod.GetServerCurTime()),
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_FARM_ACCELERATE_ACK, new GS_FARM_ACCELERATE_ACK { cash = 480, buildID = 102, accelerateStart = now, accelerateEnd = now + 3600 }));
		Assert.Equal(480, NrTSingleton<CUser>.Instance.Cash);
	}

	[Fact]
	public void MarketButtonBuildsAFarmFromTheBuildListAndItsSpeedUpFinishesIt()
	{
		using GameHarness.GameServer server = EnterTerritory();

		// The HUD's market button opens the build list; the farm's card floats a farm on the map
		// and its OK asks the server to build it there.
		GS_COMMAND_REQ build = ConfirmFromCard(server, "Button_Resource/Build_Farm", Farm);

		// The server builds it (200 rice).
		Func<CTerritoryBuilding> farm = () => (CTerritoryBuilding)Territory("GetBuilding", 104L);
		server.Reply(() => farm() != null,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = GameDef.eCOMMAND_TYPE.BUILD, Kind = Farm, TARGETIDX = 104, WORKIDX = 1, Cell_X = build.Cell_X, Cell_Y = build.Cell_Y, Rice = 4800, CompleteTime = 60 }));
		Assert.Equal(4800, (int)Territory("GetRice"));
		Assert.True(BuildingAt(build.Cell_X, build.Cell_Y));
		// The farm at work: its panel's speed-up finishes the last minute free (under five minutes),
		// and the server tells that the work is done.
		farm().buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_UseCash/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GS_CASH_USE_SET_REQ speedUp = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ).GetPacket<GS_CASH_USE_SET_REQ>();
		Assert.Equal(104, speedUp.BIDX);
		Assert.Equal(0, speedUp.CostCash);
		server.Reply(() => farm().status != CTerritoryBuilding.Status.BUILDING,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_WORK_COMPLETE_NFY, new GS_WORK_COMPLETE_NFY { CommandType = GameDef.eCOMMAND_TYPE.BUILDING_CREATE_COMPLETE, Target_IDX = 104, Kind = Farm, IDX = 1 }));
		Assert.NotEqual(CTerritoryBuilding.Status.BUILDING, farm().status);
	}

	[Fact]
	public void ArmyCardBuildsABarrackByItsConfirmAndTooLittleRiceForATowerIsRefused()
	{
		// The barrack costs 1,000 rice of the 1,200, the tower 500.
		using GameHarness.GameServer server = EnterTerritory(0, 1200, new BUILD_INFO[0]);
		CTerritoryBuilding barrack = BuildFromCard(server, "Button_Army/Build_Barrack", Barrack, 104, 200);
		barrack.buildingObj.baseGO.SendMessage("OnClick");
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		Assert.True(panel.Visible);
		GameHarness.Click(panel, "Win/Btn_Close");

		// The tower's confirm with 200 rice: the worker offers the missing rice for gems instead of
		// asking the server.
		Hud().UIObject.transform.Find("06.BottomRight/Button_Market").gameObject.SendMessage("OnClick");
		UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6").UIObject.transform.Find("BuildSelectDragPanel/Button_Defense/Build_Tower").gameObject.SendMessage("OnClick");
		((TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj).baseGO.transform.Find("BuildConfirm").gameObject.SendMessage("OnClick");
		RiceOfferedForGems(server);
	}

	[Fact]
	public void DefenseCardBuildsATowerByItsConfirmWhosePanelOpensOnATap()
	{
		using GameHarness.GameServer server = EnterTerritory();
		CTerritoryBuilding tower = BuildFromCard(server, "Button_Defense/Build_Tower", GameDef.KIND_TOWER01, 105, 4500);
		tower.buildingObj.baseGO.SendMessage("OnClick");
		Assert.Same(tower, Territory("GetSelectedBuilding"));
		Assert.True(UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().Visible);
	}

	/// <summary>The worker's offer of the missing rice for gems comes up, and no request goes to the server.</summary>
	static void RiceOfferedForGems(GameHarness.GameServer server)
	{
		Func<CashNoticeDlg> notice = () => UIFormManager.Instance.FindUIForm<CashNoticeDlg>();
		GameHarness.RunFrames(30, () => notice() != null && notice().Visible);
		Assert.True(notice().Visible);
		Assert.Throws<TimeoutException>(() => server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ));
	}

	/// <summary>
	/// The market button, the build list's card at that path and the floating building's confirm:
	/// the request to build that kind where it floats.
	/// </summary>
	static GS_COMMAND_REQ ConfirmFromCard(GameHarness.GameServer server, string card, int kind)
	{
		Hud().UIObject.transform.Find("06.BottomRight/Button_Market").gameObject.SendMessage("OnClick");
		BuildSelectDlg list = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
		Assert.True(list.Visible);
		list.UIObject.transform.Find("BuildSelectDragPanel/" + card).gameObject.SendMessage("OnClick");
		TBuildingObj floating = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		Assert.Equal(kind, floating.kind);
		floating.baseGO.transform.Find("BuildConfirm").gameObject.SendMessage("OnClick");
		GS_COMMAND_REQ build = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ).GetPacket<GS_COMMAND_REQ>();
		Assert.Equal(GameDef.eCOMMAND_TYPE.BUILD, build.CommandType);
		Assert.Equal(kind, build.Kind);
		Assert.Equal((int)floating.Pos.x, build.Cell_X);
		return build;
	}

	/// <summary>
	/// ConfirmFromCard, then the server builds it (id, the rice left): it stands there, and its work ends.
	/// </summary>
	static CTerritoryBuilding BuildFromCard(GameHarness.GameServer server, string card, int kind, long id, int rice)
	{
		GS_COMMAND_REQ build = ConfirmFromCard(server, card, kind);
		Func<CTerritoryBuilding> built = () => (CTerritoryBuilding)Territory("GetBuilding", id);
		server.Reply(() => built() != null,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = GameDef.eCOMMAND_TYPE.BUILD, Kind = kind, TARGETIDX = id, WORKIDX = 1, Cell_X = build.Cell_X, Cell_Y = build.Cell_Y, Rice = rice, CompleteTime = 60 }));
		Assert.Equal(rice, (int)Territory("GetRice"));
		Assert.True(BuildingAt(build.Cell_X, build.Cell_Y));
		// The server tells that the work is done: the worker is free again.
		server.Reply(() => built().status != CTerritoryBuilding.Status.BUILDING,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_WORK_COMPLETE_NFY, new GS_WORK_COMPLETE_NFY { CommandType = GameDef.eCOMMAND_TYPE.BUILDING_CREATE_COMPLETE, Target_IDX = id, Kind = kind, IDX = 1 }));
		return built();
	}

	[Fact]
	public void UpgradeButtonRaisesABankALevelAndThePalaceWantsMoreRiceThanThereIs()
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = Bank, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });

		// The bank's panel, its upgrade button and the upgrade dialog's button: level 2 costs 1,000 rice.
		CTerritoryBuilding bank = (CTerritoryBuilding)Territory("GetBuilding", 101L);
		bank.buildingObj.baseGO.SendMessage("OnClick");
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Extend/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		BuildingUpgradeInfoDlg upgrade = UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New");
		Assert.True(upgrade.Visible);
		upgrade.UIObject.transform.Find("03.Info_Upgrade/Button_Amount2").gameObject.SendMessage("OnClick");
		GS_COMMAND_REQ extend = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ).GetPacket<GS_COMMAND_REQ>();
		Assert.Equal(GameDef.eCOMMAND_TYPE.EXTEND_TYPE, extend.CommandType);
		Assert.Equal(Bank, extend.Kind);
		Assert.Equal(2, extend.Level);

		server.Reply(() => bank.IsUpgrading(),
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = GameDef.eCOMMAND_TYPE.EXTEND_TYPE, Kind = Bank, TARGETIDX = 101, WORKIDX = 2, Cell_X = 20, Cell_Y = 24, Rice = 4000, CompleteTime = 60 }));
		server.Reply(() => bank.level == 2,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_WORK_COMPLETE_NFY, new GS_WORK_COMPLETE_NFY { CommandType = GameDef.eCOMMAND_TYPE.BUILDING_UPGRADE_COMPLETE, Target_IDX = 101, Kind = Bank, IDX = 2 }));
		Assert.Equal(2, bank.level);
		Assert.False(bank.IsUpgrading());
		// The level-2 bank's new object opens its panel on a tap.
		bank.buildingObj.baseGO.SendMessage("OnClick");
		Assert.Same(bank, Territory("GetSelectedBuilding"));
		Assert.True(panel.Visible);

		// The palace's level 2 costs 8,000 rice and 4,000 are left: the worker offers the 4,000 for
		// gems instead of asking the server.
		CTerritoryBuilding palace = (CTerritoryBuilding)Territory("GetBuilding", 100L);
		palace.buildingObj.baseGO.SendMessage("OnClick");
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Extend/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		upgrade.UIObject.transform.Find("03.Info_Upgrade/Button_Amount2").gameObject.SendMessage("OnClick");
		RiceOfferedForGems(server);
	}

	[Fact]
	public void PalacesUpgradeRaisesItToLevelTwoShowsWhatItOpensAndTheTerritoryLoadsAgainAtThatLevel()
	{
		using (GameHarness.GameServer server = EnterTerritory(0, 9000, new BUILD_INFO[0]))
		{
			// The palace's panel, its upgrade button and the upgrade dialog's button: level 2 costs 8,000 rice.
			CTerritoryBuilding palace = (CTerritoryBuilding)Territory("GetBuilding", 100L);
			palace.buildingObj.baseGO.SendMessage("OnClick");
			UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Extend/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
			UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New").UIObject.transform.Find("03.Info_Upgrade/Button_Amount2").gameObject.SendMessage("OnClick");
			GS_COMMAND_REQ extend = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ).GetPacket<GS_COMMAND_REQ>();
			Assert.Equal(new[] { Palace, 2 }, new[] { extend.Kind, extend.Level });

			// The server starts it, then tells that it is done: the palace stands at level 2, its
			// worker free, and the dialog of what level 2 opens comes up: the farm and the barrack.
			Func<PalaceUpgradeInfoDlg> info = () => UIFormManager.Instance.FindUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3");
			// Level 2 opens the HUD's ranking (the main menu's level-2 row): its button gets the new
			// feature's ring for 5 s, at the main menu's next check (every 2 s of real time), which
			// may come while the dialog still plays.
			Transform ranking = Hud().UIObject.transform.Find("03.BottomLeft/Btn_Grid/Button_Ranking");
			bool ringed = false;
			Func<bool> ringing = () => ringed |= ranking.Cast<Transform>().Any(c => c.name.StartsWith("eff_ui_buttoncircle"));
			Assert.Empty(LobbyMenuMoreTests.Faults(() =>
			{
				server.Reply(() => palace.IsUpgrading(),
					GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = GameDef.eCOMMAND_TYPE.EXTEND_TYPE, Kind = Palace, TARGETIDX = 100, WORKIDX = 2, Cell_X = 30, Cell_Y = 30, Rice = 1000, CompleteTime = 60 }));
				server.Reply(150, () => info() != null && info().Visible,
					GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_WORK_COMPLETE_NFY, new GS_WORK_COMPLETE_NFY { CommandType = GameDef.eCOMMAND_TYPE.BUILDING_UPGRADE_COMPLETE, Target_IDX = 100, Kind = Palace, IDX = 2 }));
				GameHarness.RunFrames(3000, () => { ringing(); return info().UIObject.transform.Find("Button_RewardGet").gameObject.activeSelf; });
			}));
			Assert.Equal(2, palace.level);
			Assert.Equal(CTerritoryBuilding.Status.BUILDED, palace.status);
			Transform icons = info().UIObject.transform.Find("PrintIcon/Grid");
			Assert.Equal(new[] { true, true, false }, new[] { icons.Find("Icon1").gameObject.activeSelf, icons.Find("Icon2").gameObject.activeSelf, icons.Find("Icon3").gameObject.activeSelf });
			GameHarness.RunFrames(3000, ringing);
			Assert.True(ringed);
			info().UIObject.transform.Find("Button_RewardGet").gameObject.SendMessage("OnClick");
			Assert.False(info().Visible);

			// The level-2 palace's new object opens its panel on a tap; its info shows level 2 and closes.
			palace.buildingObj.baseGO.SendMessage("OnClick");
			Assert.Empty(LobbyMenuMoreTests.Faults(() => GameHarness.Click(UIFormManager.Instance.GetUIForm<SelectBuildingDlg>(), "DragPanel_SelectBuilding/Grid/Btn_Info/Sprite_BtnFrame")));
			BuildingInfoDlg stats = UIFormManager.Instance.FindUIForm<BuildingInfoDlg>("BuildingInfo3_New");
			Assert.Equal("Lv.2", stats.UIObject.transform.Find("00.Title/Label_level").GetComponent<UILabel>().text);
			GameHarness.Click(stats, "Win/CloseButton");
			Assert.False(stats.Visible);
		}

		// The next entry loads the territory with its palace at level 2, and it runs.
		using (GameHarness.GameServer again = EnterTerritory(new BUILD_INFO { i32BuildKind = Palace, i64IDX = 100, i16Cell_X = 30, i16Cell_Y = 30, i32Level = 2 }))
		{
			Assert.Empty(LobbyMenuMoreTests.Faults(() => GameHarness.RunFrames(30, () => false)));
			Assert.Equal(2, (int)Territory("GetPalaceLevel"));
		}
	}

	[Fact]
	public void InfoButtonOfALevelTwoBankAndFarmShowsTheirLevel()
	{
		using GameHarness.GameServer server = EnterTerritory(
			new BUILD_INFO { i32BuildKind = Bank, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 2 },
			new BUILD_INFO { i32BuildKind = Farm, i64IDX = 102, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 2 });
		foreach (long id in new[] { 101L, 102L })
		{
			((CTerritoryBuilding)Territory("GetBuilding", id)).buildingObj.baseGO.SendMessage("OnClick");
			Assert.Empty(LobbyMenuMoreTests.Faults(() => GameHarness.Click(UIFormManager.Instance.GetUIForm<SelectBuildingDlg>(), "DragPanel_SelectBuilding/Grid/Btn_Info/Sprite_BtnFrame")));
			BuildingInfoDlg stats = UIFormManager.Instance.FindUIForm<BuildingInfoDlg>("BuildingInfo3_New");
			Assert.Equal("Lv.2", stats.UIObject.transform.Find("00.Title/Label_level").GetComponent<UILabel>().text);
			GameHarness.Click(stats, "Win/CloseButton");
		}
	}

	[Fact]
	public void ShieldCardOfTheBuildListBuysThreeDaysOfProtectionForItsGems()
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UPDATE_USER_CASH_NFY, new GS_UPDATE_USER_CASH_NFY { cashNum = 500 }));

		// The build list's three-day shield card asks to confirm; its yes buys it for 50 gems.
		Hud().UIObject.transform.Find("06.BottomRight/Button_Market").gameObject.SendMessage("OnClick");
		BuildSelectDlg list = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
		list.UIObject.transform.Find("BuildSelectDragPanel/Button_Protect/Protect_3Day").gameObject.SendMessage("OnClick");
		Func<MessageBoxDlg> confirm = () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1");
		GameHarness.RunFrames(30, () => confirm() != null && confirm().Visible);
		confirm().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
		GS_PROTECTTIME_BUY_REQ buy = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_PROTECTTIME_BUY_REQ).GetPacket<GS_PROTECTTIME_BUY_REQ>();
		Assert.Equal(3, buy.protecttime_day);
		Assert.Equal(50, buy.cash_use);

		// The server's answer: three days of protection from now, 450 gems left.
		long start = PublicMethod.GetServerCurTime();
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 450,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_PROTECTTIME_BUY_ACK, new GS_PROTECTTIME_BUY_ACK { protecttime_new = 3 * 86400, cash_cur = 450, i32ProtectTimeDay = 3 }));
		object territory = Singleton("CTerritory");
		long guard = (long)territory.GetType().GetField("GuardTime").GetValue(territory);
		Assert.InRange(guard - start, 3 * 86400 - 5, 3 * 86400 + 5);
	}

	[Fact]
	public void BuyWorkerButtonAsksToConfirmAndBuysAnHourOfACashWorker()
	{
		using GameHarness.GameServer server = EnterTerritory();

		// The HUD's worker button asks in the special box; its yes sends the purchase.
		Hud().UIObject.transform.Find("02.TopRight/Worker/BuyButton").gameObject.SendMessage("OnClick");
		SpecialMsgBoxDlg box = UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel");
		Assert.True(box.Visible);
		Assert.True(box.UIObject.transform.Find("Button_Type2").gameObject.activeSelf);
		box.UIObject.transform.Find("Button_Type2/Button_Yes").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUY_CASHWORKER_REQ);

		// The server's answer: the worker is paid up for five hours (the most that can be bought
		// ahead), so another hour is refused without asking the server.
		long expire = PublicMethod.GetServerCurTime() + 5 * 3600;
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 80,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUY_CASHWORKER_ACK, new GS_BUY_CASHWORKER_ACK { cash = 80, expireDate = expire }));
		Assert.Equal(expire, (long)Call("CashTerritoryWorker", "expireDate"));
		Hud().UIObject.transform.Find("02.TopRight/Worker/BuyButton").gameObject.SendMessage("OnClick");
		box.UIObject.transform.Find("Button_Type2/Button_Yes").gameObject.SendMessage("OnClick");
		Assert.Throws<TimeoutException>(() => server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUY_CASHWORKER_REQ));
	}

	[Fact]
	public void EditButtonEntersTheLayoutEditAndItsExitReturnsToTheTerritoryWithTheServersCells()
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = Bank, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });

		Hud().UIObject.transform.Find("03.BottomLeft/Btn_Grid/Button_Edit").gameObject.SendMessage("OnClick");
		Func<EditModeDlg> edit = () => UIFormManager.Instance.FindUIForm<EditModeDlg>("EditMode_New3");
		GameHarness.RunFrames(150, () => edit() != null && edit().Visible);
		Assert.Equal(Scene.Type.TERRITORY_EDIT, Scene.CurScene);

		// The exit gives the edit up; the server answers with the cells as they were.
		edit().UIObject.transform.Find("Win/Button_Exit").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_POS_EDIT_CANCEL_REQ);
		GS_BUILD_POS_EDIT_CANCEL_ACK cells = new GS_BUILD_POS_EDIT_CANCEL_ACK();
		cells.BIDX[0] = 100;
		cells.CellX[0] = 30;
		cells.CellY[0] = 30;
		cells.BIDX[1] = 101;
		cells.CellX[1] = 20;
		cells.CellY[1] = 24;
		server.Reply(150, () => InTerritory() && BuildingAt(20, 24), GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_POS_EDIT_CANCEL_ACK, cells));
		Assert.Equal(Scene.Type.TERRITORY, Scene.CurScene);
		Assert.True(BuildingAt(20, 24));
	}

	[Fact]
	public void MillsStartButtonSetsItToWorkFromTheServersStartTime()
	{
		ProductionButtonStartsFromTheServersTime(GameDef.KIND_MILL, 106, "Btn_StartMill",
			PROTOCOL.GAME.ID.ePACKET_ID.GS_START_MILL_REQ, p => p.GetPacket<GS_START_MILL_REQ>().buildid,
			PROTOCOL.GAME.ID.ePACKET_ID.GS_START_MILL_ACK, new GS_START_MILL_ACK { buildid = 106, time_cur = 0 });
	}

	[Fact]
	public void HorseHousesMakeButtonStartsItsHorsesFromTheServersStartTime()
	{
		ProductionButtonStartsFromTheServersTime(GameDef.KIND_HORSEHOUSE, 107, "Btn_Make_Horse",
			PROTOCOL.GAME.ID.ePACKET_ID.GS_MAKE_HORSE_REQ, p => p.GetPacket<GS_MAKE_HORSE_REQ>().buildid,
			PROTOCOL.GAME.ID.ePACKET_ID.GS_MAKE_HORSE_ACK, new GS_MAKE_HORSE_ACK { buildid = 107, time_cur = 0 });
	}

	/// <summary>Taps the building's production button; the request names it and the server's answer (time_cur 0, now) starts it.</summary>
	static void ProductionButtonStartsFromTheServersTime(int kind, long id, string button, PROTOCOL.GAME.ID.ePACKET_ID request, Func<NkDeserializePacket, long> buildid, PROTOCOL.GAME.ID.ePACKET_ID answer, object ack)
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = kind, i64IDX = id, i16Cell_X = 20, i16Cell_Y = 36, i32Level = 1 });

		CTerritoryBuilding building = (CTerritoryBuilding)Territory("GetBuilding", id);
		building.buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/" + button + "/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		Assert.Equal(id, buildid(server.Expect(request)));
		long now = PublicMethod.GetServerCurTime();
		server.Reply(() => building.get_production_start_time() >= now, GameHarness.Packet(answer, ack));
		Assert.InRange(building.get_production_start_time() - now, 0, 5);
	}

	[Fact]
	public void HoldingATowersRotateButtonTurnsItAndItsReleaseTellsTheServerTheAngle()
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = GameDef.KIND_TOWER01, i64IDX = 105, i16Cell_X = 24, i16Cell_Y = 36, i32Level = 1 });
		// Its archer stands in the middle of it.
		Assert.Contains(TObjectManager.GetUnitRoot().Cast<Transform>(), unit => unit.position == new Vector3(25f, unit.position.y, 37f));

		// The tower prefab's rotate-left button, held and let go.
		CTerritoryBuilding tower = (CTerritoryBuilding)Territory("GetBuilding", 105L);
		GameObject button = tower.buildingObj.baseGO.transform.Find("RotateLeft").gameObject;
		button.SendMessage("OnPress", true);
		GameHarness.RunFrames(300, () => tower.buildingObj.baseGO.GetComponent<TerritoryObject>().direction >= 10f);
		button.SendMessage("OnPress", false);
		GS_BUILDING_ROTATE_SET_REQ rotate = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILDING_ROTATE_SET_REQ).GetPacket<GS_BUILDING_ROTATE_SET_REQ>();
		Assert.Equal(105, rotate.BIDX);
		Assert.True(rotate.Angle >= 10f);
		Assert.Equal((int)rotate.Angle, tower.subkind);
	}

	[Fact]
	public void CastleCardOfTheBuildListEntersTheExtendModeOnTheLargerGroundAndItsExitKeepsTheOldOne()
	{
		// The tower at (24, 36) does not fit the second ground.
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = GameDef.KIND_TOWER01, i64IDX = 105, i16Cell_X = 24, i16Cell_Y = 36, i32Level = 1 });

		// The build list's card of the second ground (2,000 rice) asks to confirm; its yes moves
		// the territory onto that ground in the extend mode.
		Hud().UIObject.transform.Find("06.BottomRight/Button_Market").gameObject.SendMessage("OnClick");
		BuildSelectDlg list = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
		list.UIObject.transform.Find("BuildSelectDragPanel/Button_Castle/Castle_2").gameObject.SendMessage("OnClick");
		Func<MessageBoxDlg> confirm = () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type4");
		GameHarness.RunFrames(30, () => confirm() != null && confirm().Visible);
		Func<EditModeDlg> edit = () => UIFormManager.Instance.FindUIForm<EditModeDlg>("EditMode_New3");
		// The palace is put on the new ground where it stood, the tower goes to the inventory, and
		// the stage loads to its end.
		Assert.Empty(LobbyMenuMoreTests.Faults(() =>
		{
			confirm().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
			GameHarness.RunFrames(150, () => edit() != null && edit().Visible && BuildingAt(30, 30));
			GameHarness.RunFrames(10, () => false);
		}));
		Assert.Equal(Scene.Type.TERRITORY_EX, Scene.CurScene);
		Assert.Equal((short)2, (short)Territory("GetMapUniq"));
		Assert.True(NrTSingleton<TerritoryMap>.Instance.GetCell(31, 31).Block);
		Assert.Equal(1, NrTSingleton<CTerritoryEdit>.Instance.GetInvenBuildingCount());
		Assert.Equal(1, edit().GetGridCount());

		// The exit gives the extension up; the server answers with the first ground and its cells.
		edit().UIObject.transform.Find("Win/Button_Exit").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASTLE_EXTEND_CANCEL_REQ);
		GS_CASTLE_EXTEND_CANCEL_ACK back = new GS_CASTLE_EXTEND_CANCEL_ACK { CastleIDX = 1 };
		back.BIDX[0] = 100;
		back.CellX[0] = 30;
		back.CellY[0] = 30;
		back.BIDX[1] = 105;
		back.CellX[1] = 24;
		back.CellY[1] = 36;
		server.Reply(150, () => InTerritory() && BuildingAt(30, 30) && BuildingAt(24, 36), GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASTLE_EXTEND_CANCEL_ACK, back));
		Assert.True(BuildingAt(24, 36));
		Assert.Equal((short)1, (short)Territory("GetMapUniq"));
	}

	[Fact]
	public void BankDepositsItsThousandRiceAndTheWithdrawalTakesTheDepositBack()
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = Bank, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
		CTerritoryBuilding bank = (CTerritoryBuilding)Territory("GetBuilding", 101L);
		bank.buildingObj.baseGO.SendMessage("OnClick");
		Transform grid = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid");
		Func<MessageBoxDlg> confirm = () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1");

		// The bank's save button asks to deposit its 1,000 rice; the yes sends it.
		grid.Find("Btn_Save/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(30, () => confirm() != null && confirm().Visible);
		confirm().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
		Assert.Equal(101, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_DEPOSIT_RESOURCE_REQ).GetPacket<GS_DEPOSIT_RESOURCE_REQ>().buildid);
		server.Reply(() => (int)Territory("get_deposit_resource") == 1000,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_DEPOSIT_RESOURCE_ACK, new GS_DEPOSIT_RESOURCE_ACK { rice_cur = 4000, deposit_cur = 1000, buildid = 101 }));
		Assert.Equal(4000, (int)Territory("GetRice"));

		// The take-out button asks to withdraw the whole deposit.
		grid.Find("Btn_TakeOut/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(30, () => confirm() != null && confirm().Visible);
		confirm().UIObject.transform.Find("Button_Yes").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_WITHDRAW_RESOURCE_REQ);
		server.Reply(() => (int)Territory("get_deposit_resource") == 0,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_WITHDRAW_RESOURCE_ACK, new GS_WITHDRAW_RESOURCE_ACK { rice_cur = 5000, deposit_cur = 0 }));
		Assert.Equal(5000, (int)Territory("GetRice"));
	}

	[Fact]
	public void BarracksTrainButtonOpensTheTrainingOnItAndTheServersNoticeQueuesItsSwordmen()
	{
		using GameHarness.GameServer server = EnterTerritory(new BUILD_INFO { i32BuildKind = Barrack, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 });

		CTerritoryBuilding barrack = (CTerritoryBuilding)Territory("GetBuilding", 103L);
		barrack.buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_ProduceUnit/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		MakeUnitDlg make = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
		Assert.True(make.Visible);
		Assert.Same(barrack, make.GetSelectedBuilding());

		// The server's notice of the barrack's training: two swordmen, the last done in 60 s.
		server.Reply(() => barrack.getUnitTrainingWorker().getTrainingUnitKindNum() > 0,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_NFY, new GS_UNIT_TRAINING_NFY { unitTrainingWorkerNum = 1, unitTrainingUnitNum = 1 },
				new UNIT_TRAINING_WORKER_INFO { buildID = 103, latestTrainingCompleted = 60 },
				new UNIT_TRAINING_UNIT_INFO { buildID = 103, unitKind = 1004, unitNum = 2 }));
		Assert.Equal(2, barrack.getUnitTrainingWorker().GetTrainingUnitNum(1004));
		Assert.True(make.Visible);
	}

	internal static object Territory(string method, params object[] args)
	{
		return Call("CTerritory", method, args);
	}

	/// <summary>Calls a method of one of the game's singletons that are internal to it (CTerritory, ...).</summary>
	static object Call(string singleton, string method, params object[] args)
	{
		object instance = Singleton(singleton);
		return instance.GetType().GetMethod(method, Array.ConvertAll(args, a => a.GetType())).Invoke(instance, args);
	}

	static object Singleton(string name)
	{
		Type type = typeof(CTerritoryBuilding).Assembly.GetType(name);
		return typeof(NrTSingleton<>).MakeGenericType(type).GetProperty("Instance").GetValue(null);
	}

	static MainDlg Hud()
	{
		return UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
	}

	/// <summary>
	/// From the lobby: the castle table's panel, its go-to-castle button, and the server's answer to
	/// the scene move: the territory (5,000 rice), no auto-making, the login's quests, then the palace
	/// at (30, 30) and the buildings given. Returns the server's side of the connection, with the HUD shown.
	/// </summary>
	internal static GameHarness.GameServer EnterTerritory(params BUILD_INFO[] buildings)
	{
		return EnterTerritory(buildings, new byte[0][]);
	}

	/// <summary>As EnterTerritory(buildings), with the server's other packets of the entry before the object list.</summary>
	internal static GameHarness.GameServer EnterTerritory(BUILD_INFO[] buildings, params byte[][] packets)
	{
		return EnterTerritory(0, buildings, packets);
	}

	/// <summary>As EnterTerritory(buildings, packets), logged in with that master level.</summary>
	internal static GameHarness.GameServer EnterTerritory(int masterLevel, BUILD_INFO[] buildings, params byte[][] packets)
	{
		return EnterTerritory(masterLevel, 5000, buildings, packets);
	}

	/// <summary>As EnterTerritory(masterLevel, buildings, packets), with that much rice.</summary>
	internal static GameHarness.GameServer EnterTerritory(int masterLevel, int rice, BUILD_INFO[] buildings, params byte[][] packets)
	{
		return EnterTerritory(null, masterLevel, rice, buildings, packets);
	}

	/// <summary>As EnterTerritory(masterLevel, rice, buildings, packets), for a player whose login reports those quests done (null: the stand-in's default).</summary>
	internal static GameHarness.GameServer EnterTerritory(string[] completedQuests, int masterLevel, int rice, BUILD_INFO[] buildings, params byte[][] packets)
	{
		GameHarness.GameServer server = GameHarness.Lobby(masterLevel, completedQuests: completedQuests);
		// The player has a territory (action flag 72), so no first-territory prompt comes up.
		GS_USER_ACTION_FLAG_NFY flags = new GS_USER_ACTION_FLAG_NFY();
		flags.bFlag[72] = true;
		// The palace at level 1, unless the buildings given hold one.
		object[] records = Array.Exists(buildings, b => b.i32BuildKind == Palace) ? new object[buildings.Length] : new object[buildings.Length + 1];
		records[0] = new BUILD_INFO { i32BuildKind = Palace, i64IDX = 100, i16Cell_X = 30, i16Cell_Y = 30, i32Level = 1 };
		buildings.CopyTo(records, records.Length - buildings.Length);
		// The stage's tasks log what they catch as an error: the entry must run through.
		var faults = new System.Collections.Generic.List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log && type != LogType.Warning && text.Contains("Exception:")) faults.Add(text); });
		try
		{
			System.Collections.Generic.List<byte[]> entry = new System.Collections.Generic.List<byte[]> {
				GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_NFY, flags),
				GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = rice }),
				GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_NFY, new GS_AUTO_MAKE_UNIT_INFO_NFY()),
				server.Connection.QuestInfo() };
			entry.AddRange(packets);
			entry.Add(GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { BuildCnt = (short)records.Length }, records));
			// The server's territory, in the lobby as at the login, then the way to it.
			server.Reply(300, () => (int)Territory("GetRice") == rice && Array.TrueForAll(records, r => Territory("GetBuilding", ((BUILD_INFO)r).i64IDX) != null), entry.ToArray());
			LobbyStage.lobby.OpenObjOtherDlg("lobby_obj_04", null);
			Func<LobbyCastleDlg> castle = () => UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(LobbyCastleDlg.UI_NAME);
			GameHarness.RunFrames(120, () => castle() != null && castle().Visible);
			castle().UIObject.transform.Find("Center/GoCastle").gameObject.SendMessage("OnClick");
			Assert.Equal((int)Define.eMoveScenePos.TOWN, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY).GetPacket<GS_MOVE_SCENE_POS_NFY>().ScenePos);
			GameHarness.RunFrames(300, () => InTerritory() && Array.TrueForAll(records, r => BuildingAt(((BUILD_INFO)r).i16Cell_X, ((BUILD_INFO)r).i16Cell_Y)));
			// The last step of the stage's loading asks for the guild's league.
			server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ);
		}
		finally
		{
			Application.RegisterLogCallback(null);
		}
		Assert.Empty(faults);
		return server;
	}

	/// <summary>The territory stage with its HUD shown (the scene's objects made once it has loaded).</summary>
	static bool InTerritory()
	{
		return TerritorySceneObjects() && Scene.CurScene == Scene.Type.TERRITORY && Hud() != null && Hud().Visible;
	}

	internal static bool BuildingAt(int x, int y)
	{
		foreach (Transform child in TObjectManager.GetBuildingRoot())
			if (child.position.x == x && child.position.z == y)
				return true;
		return false;
	}

	/// <summary>
	/// The territory scene's objects the stage uses by name (the quest dialog's click target, the
	/// main camera with its controller), made blank once the scene has loaded: the repository holds no scenes.
	/// </summary>
	internal static bool TerritorySceneObjects()
	{
		if (Application.loadedLevelName != "territory01" || GameObject.Find("UIEventQuest") != null)
			return true;
		UnityEngine.Object.Instantiate(Resources.Load("UIEventQuest", typeof(GameObject))).name = "UIEventQuest";
		new GameObject("UIEventBuildSelect").AddComponent<UIEventBuildSelect>();
		new GameObject("UIEventCash").AddComponent<UIEventCash>();
		new GameObject("UIEventUnitInfo").AddComponent<UIEventUnitInfo>();
		new GameObject("UIEventPalaceUpgrade").AddComponent<UIEventPalaceUpgrade>();
		GameObject camera = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Main Camera", typeof(GameObject)));
		camera.name = "Main Camera";
		camera.tag = "MainCamera";
		camera.AddComponent<MainCameraController>();
		return true;
	}
}
