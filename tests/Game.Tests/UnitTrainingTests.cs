using System;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class UnitTrainingTests
{
	const int Camp = 9;
	const int Barrack = 10;
	const int School = 21;
	const int Swordman = 1004;

	[Fact]
	public void SwordmansCardQueuesOneAndTheStartButtonTrainsItWithTheServersQueue()
	{
		using GameHarness.GameServer server = EnterWithBarrack();
		MakeUnitDlg make = OpenTraining();

		// A tap on the swordman's card stops the (empty) training to edit it and queues one.
		Tap(make, "Grid_MakeBarrack/MakeUnitButton_New01/MakeUnitButton_New01");
		Assert.Equal(103, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_STOP_REQ).GetPacket<GS_UNIT_TRAINING_STOP_REQ>().buildID);
		GameHarness.Click(make, "CancleAreaBack/Button_Start");
		GS_UNIT_TRAINING_START_REQ start = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_START_REQ).GetPacket<GS_UNIT_TRAINING_START_REQ>();
		Assert.Equal(103, start.buildID);
		Assert.Equal(Swordman, start.unitkind[0]);
		Assert.Equal(1, start.unitnum[0]);
		Assert.Equal(0, start.unitkind[1]);

		GS_UNIT_TRAINING_START_ACK ack = new GS_UNIT_TRAINING_START_ACK { buildID = 103, gold = 4900, latestTrainingCompleted = 0, beginTrainingTime = 0 };
		ack.unitkind[0] = Swordman;
		ack.unitnum[0] = 1;
		CTerritoryBuilding barrack = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 103L);
		server.Reply(() => barrack.getUnitTrainingWorker().GetTrainingUnitNum(Swordman) == 1,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_START_ACK, ack));
		Assert.Equal(4900, (int)TerritoryJobsTests.Territory("GetRice"));
		// The dialog shows the training running: the queue's slot, no start button.
		Assert.True(make.UIObject.transform.Find("CancleAreaBack/Grid_CancelBarrack/CancelButton_New01/CancelButton_New01").gameObject.activeSelf);
		Assert.False(make.UIObject.transform.Find("CancleAreaBack/Button_Start").gameObject.activeSelf);
	}

	[Fact]
	public void QueuesSlotStopsTheTrainingToTakeOneOffAndTheStartSendsTheRest()
	{
		using GameHarness.GameServer server = EnterWithTraining(2);
		MakeUnitDlg make = OpenTraining();
		TerritoryUnitTrainingWorker worker = StopFromTheQueue(server, make);
		Assert.True(worker.isStopped());

		// The start button sends the one swordman left; the server's answer runs it, so a close
		// restarts nothing.
		GameHarness.Click(make, "CancleAreaBack/Button_Start");
		GS_UNIT_TRAINING_START_REQ start = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_START_REQ).GetPacket<GS_UNIT_TRAINING_START_REQ>();
		Assert.Equal(Swordman, start.unitkind[0]);
		Assert.Equal(1, start.unitnum[0]);
		GS_UNIT_TRAINING_START_ACK ack = new GS_UNIT_TRAINING_START_ACK { buildID = 103, gold = 4900 };
		ack.unitkind[0] = Swordman;
		ack.unitnum[0] = 1;
		server.Reply(() => worker.GetTrainingUnitNum(Swordman) == 1, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_START_ACK, ack));
		Assert.False(worker.isStopped());
	}

	[Fact]
	public void ClosingAnEditedTrainingUnstartedRestartsTheOldQueueAndTheServersAnswerRunsItAgain()
	{
		using GameHarness.GameServer server = EnterWithTraining(2);
		MakeUnitDlg make = OpenTraining();
		TerritoryUnitTrainingWorker worker = StopFromTheQueue(server, make);

		// The close asks whether to start the edited queue; its no gives the edit up and restarts
		// the old one.
		GameHarness.Click(make, "Win/CloseButton");
		Func<MessageBoxDlg> confirm = () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1");
		GameHarness.RunFrames(30, () => confirm() != null && confirm().Visible);
		confirm().UIObject.transform.Find("Button_No").gameObject.SendMessage("OnClick");
		Assert.Equal(103, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_RESTART_REQ).GetPacket<GS_UNIT_TRAINING_RESTART_REQ>().buildID);
		Assert.False(make.Visible);

		server.Reply(() => !worker.isStopped(),
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_RESTART_ACK, new GS_UNIT_TRAINING_RESTART_ACK { buildID = 103 }));
		Assert.False(worker.isStopped());
		Assert.Equal(2, worker.GetTrainingUnitNum(Swordman));
	}

	[Fact]
	public void SchoolsUpgradeRaisesTheSwordmenALevelForItsRiceOnceConfirmed()
	{
		// The swordmen's second level wants a barrack, where they are made.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new BUILD_INFO { i32BuildKind = School, i64IDX = 105, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 },
			new BUILD_INFO { i32BuildKind = Barrack, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 });
		// The school's panel opens its unit upgrade on the swordman (level 2: 1,000 rice, a minute).
		CTerritoryBuilding school = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 105L);
		UnitUpgradeDlg upgrade = OpenUpgrade();
		Transform row = upgrade.UIObject.transform.Find("DragPanel_School/Grid_School/UpgradeUnit01/UpgradeUnit01");
		row.gameObject.SendMessage("OnClick");
		Assert.Equal("[FFEFDA]1,000[-]", upgrade.UIObject.transform.Find("Button_Cost/Label_UpgradeCost").GetComponent<UILabel>().text);

		// Its cost button asks to confirm; the yes asks the server.
		GameHarness.Click(upgrade, "Button_Cost");
		UpgradeNoticeDlg notice = UIFormManager.Instance.FindUIForm<UpgradeNoticeDlg>(UpgradeNoticeDlg.UI_NAME);
		Assert.True(notice.Visible);
		GameHarness.Click(notice, "Button_Yes");
		GS_COMMAND_REQ request = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ).GetPacket<GS_COMMAND_REQ>();
		Assert.Equal(GameDef.eCOMMAND_TYPE.UNIT_UPGRADE, request.CommandType);
		Assert.Equal(Swordman, request.Kind);
		Assert.Equal(2, request.Level);

		// The server starts it (4,000 rice left), then tells that it is done.
		server.Reply(() => school.GetStatus() == CTerritoryBuilding.Status.UPGRADING,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = request.CommandType, Kind = Swordman, TARGETIDX = 105, WORKIDX = 3, Rice = 4000, CompleteTime = 60 }));
		Assert.Equal(CTerritoryBuilding.Status.UPGRADING, school.GetStatus());
		Assert.Equal(4000, (int)TerritoryJobsTests.Territory("GetRice"));
		server.Reply(() => (int)TerritoryJobsTests.Territory("GetUnitLevel", Swordman) == 2,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_WORK_COMPLETE_NFY, new GS_WORK_COMPLETE_NFY { CommandType = GameDef.eCOMMAND_TYPE.BARRACK_UNIT_UPGRADE_COMPLETE, Target_IDX = 105, Kind = Swordman, IDX = 3 }));
		Assert.Equal(2, (int)TerritoryJobsTests.Territory("GetUnitLevel", Swordman));
		Assert.Equal(GameDef.eCOMMAND_TYPE.NONE, school.GetWorkCommand());
	}

	[Fact]
	public void WithoutAnArmyCampTheSwordmansCardQueuesNothingAndAsksNothing()
	{
		// The barrack alone: no camp gives its soldiers room.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO { i32BuildKind = Barrack, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 });
		MakeUnitDlg make = OpenTraining();

		Tap(make, "Grid_MakeBarrack/MakeUnitButton_New01/MakeUnitButton_New01");
		Assert.Throws<TimeoutException>(() => server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_STOP_REQ));
		Assert.False(make.UIObject.transform.Find("CancleAreaBack/Button_Start").gameObject.activeSelf);
	}

	[Fact]
	public void AnUpgradeCostingMoreRiceThanThereIsOffersTheRestForGemsInsteadOfAskingTheServer()
	{
		// The server's territory holds 500 rice; the swordmen's level 2 costs 1,000.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[] {
				new BUILD_INFO { i32BuildKind = School, i64IDX = 105, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 },
				new BUILD_INFO { i32BuildKind = Barrack, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 500 }));
		UnitUpgradeDlg upgrade = OpenUpgrade();

		GameHarness.Click(upgrade, "Button_Cost");
		GameHarness.Click(UIFormManager.Instance.FindUIForm<UpgradeNoticeDlg>(UpgradeNoticeDlg.UI_NAME), "Button_Yes");
		Func<CashNoticeDlg> notice = () => UIFormManager.Instance.FindUIForm<CashNoticeDlg>();
		GameHarness.RunFrames(30, () => notice() != null && notice().Visible);
		Assert.True(notice().Visible);
		Assert.Throws<TimeoutException>(() => server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ));
	}

	/// <summary>
	/// A tap on the queue's swordman slot: it stops the training (the request names the barrack) and
	/// takes one off the edited queue; the server's answer stops the barrack's worker, returned.
	/// </summary>
	static TerritoryUnitTrainingWorker StopFromTheQueue(GameHarness.GameServer server, MakeUnitDlg make)
	{
		TerritoryUnitTrainingWorker worker = make.GetSelectedBuilding().getUnitTrainingWorker();
		Tap(make, "Grid_CancelBarrack/CancelButton_New01/CancelButton_New01");
		Assert.Equal(103, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_STOP_REQ).GetPacket<GS_UNIT_TRAINING_STOP_REQ>().buildID);
		server.Reply(() => worker.isStopped(),
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_STOP_ACK, new GS_UNIT_TRAINING_STOP_ACK { buildID = 103 }));
		return worker;
	}

	[Fact]
	public void TheTrainingWindowStaysHiddenAfterAnUpgradeButtonAndShowsFromTheBarracksButton()
	{
		using GameHarness.GameServer server = EnterWithBarrack();
		// The barrack's upgrade button refreshes the training window, loading it.
		((CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 103L)).buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Extend/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		Assert.False(UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4").Visible);
		GameHarness.Click(UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New"), "Win/CloseButton");
		// Closed, the upgrade dialog gives the barrack its panel back, whose training button opens the window.
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		Assert.True(panel.Visible);
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_ProduceUnit/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		Assert.True(UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4").Visible);
	}

	/// <summary>A press and release of the button at that path (a card of the make grid or a slot of the queue).</summary>
	static void Tap(MakeUnitDlg make, string path)
	{
		GameHarness.Press(make.UIObject.transform.Find((path.StartsWith("Grid_Make") ? "MakeUnitArea/MakeUnitDragPanel/" : "CancleAreaBack/") + path));
		GameHarness.RunFrames(1, () => false);
	}

	static MakeUnitDlg OpenTraining()
	{
		return OpenFromPanel<MakeUnitDlg>(103L, "Btn_ProduceUnit", "MakeUnit_New4");
	}

	static UnitUpgradeDlg OpenUpgrade()
	{
		return OpenFromPanel<UnitUpgradeDlg>(105L, "Btn_ReinforceUnit", "UnitUpgrade_New");
	}

	/// <summary>
	/// The building's panel and its button, which opens that dialog; first the scene's object the
	/// upgrade dialog binds (the repository holds no scenes), made blank.
	/// </summary>
	static T OpenFromPanel<T>(long building, string button, string form) where T : UIForm
	{
		if (GameObject.Find("UIEventUnitUpgrade") == null)
			new GameObject("UIEventUnitUpgrade").AddComponent<UIEventUnitUpgrade>();
		((CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", building)).buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/" + button + "/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		T dlg = UIFormManager.Instance.FindUIForm<T>(form);
		Assert.True(dlg.Visible);
		return dlg;
	}

	/// <summary>As EnterWithBarrack, and the server's notice that the barrack trains that many swordmen, the last done in 60 s.</summary>
	static GameHarness.GameServer EnterWithTraining(int swordmen)
	{
		GameHarness.GameServer server = EnterWithBarrack();
		CTerritoryBuilding barrack = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 103L);
		server.Reply(() => barrack.getUnitTrainingWorker().GetTrainingUnitNum(Swordman) == swordmen,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_NFY, new GS_UNIT_TRAINING_NFY { unitTrainingWorkerNum = 1, unitTrainingUnitNum = 1 },
				new UNIT_TRAINING_WORKER_INFO { buildID = 103, latestTrainingCompleted = 60 },
				new UNIT_TRAINING_UNIT_INFO { buildID = 103, unitKind = Swordman, unitNum = swordmen }));
		return server;
	}

	/// <summary>The territory with a barrack (103) and an army camp (104) for its soldiers.</summary>
	static GameHarness.GameServer EnterWithBarrack()
	{
		return TerritoryJobsTests.EnterTerritory(
			new BUILD_INFO { i32BuildKind = Barrack, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 },
			new BUILD_INFO { i32BuildKind = Camp, i64IDX = 104, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
	}
}
