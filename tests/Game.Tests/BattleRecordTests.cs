using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>The battle records, replays, guild battles and observing, each from its button, with the server's replies.</summary>
[Collection("Game")]
public class BattleRecordTests
{
	const long Raider = 7;

	[Fact]
	public void RecordObjectListsTheSiegesWhoseDetailRevengesAndReplaysTheBattleFromTheReplayAddress()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		New_BattleRecordDlg records = OpenRecords();
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PLUNDER_RESULT_GET_REQ).GetPacket<GS_PLUNDER_RESULT_GET_REQ>().page);

		// The server's page: a raid on the player that he has not revenged, with its replay.
		PLUNDER_RESULT_INFO2 raid = new PLUNDER_RESULT_INFO2 { UserID_Attack = Raider, UserID_Defense = NrTSingleton<CUser>.Instance.UID, szID_Attack = "raider".ToCharArray(), DestroyPercent = 40, winGold_Defense = -300, PlunderID = 55, AttackDate = "20261201".ToCharArray(), IsReplay = 1 };
		server.Reply(() => Button(records, "Btn_Detail") != null, GameHarness.Packet(ePACKET_ID.GS_PLUNDER_RESULT_GET_ACK, new GS_PLUNDER_RESULT_GET_ACK { page = 1, page_battle_records_num = 1, total_battle_records_num = 1 }, raid));
		Assert.Equal("raider", Label(Button(records, "Btn_Detail").transform.parent, "Label_Target"));

		// The row's detail: the used units the server gives.
		Click(Button(records, "Btn_Detail"));
		Assert.Equal(55, server.Expect(ePACKET_ID.GS_PLUNDER_RESULT_DETAIL_REQ).GetPacket<GS_PLUNDER_RESULT_DETAIL_REQ>().plunderid);
		BattleRecordDetailDlg detail = UIFormManager.Instance.FindUIForm<BattleRecordDetailDlg>("BattleRecord_Detail2");
		server.Reply(() => Label(detail.UIObject.transform, "Label_Population") == "3", GameHarness.Packet(ePACKET_ID.GS_PLUNDER_RESULT_DETAIL_ACK, new GS_PLUNDER_RESULT_DETAIL_ACK { unit_num = 1, plunderid = 55 }, new PLUNDER_RESULT_UNIT_INFO { UnitKind = 1004, UnitLevel = 1, UnitCount = 3 }));
		Assert.Equal("20261201_55", Label(detail.UIObject.transform, "Label_ReplayCode"));

		// Revenge searches the raider.
		Click(Button(detail, "Btn_Revenge"));
		GS_PLUNDER_TARGET_SEARCH_REQ revenge = server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ).GetPacket<GS_PLUNDER_TARGET_SEARCH_REQ>();
		Assert.Equal(Raider, revenge.DefenseUIDX);
		Assert.Equal((int)GS_PLUNDER_TARGET_SEARCH_REQ.eSEARCH_TYPE.REVENGE, revenge.Type);

		// The replay: downloaded from the login's replay address and played to the battle's end.
		Simulator.Simulator battle = PlayReplay(detail, "siege/20261201/55.zip");
		Assert.Equal(Scene.Type.SimBattleReplay, Scene.CurScene);
		Assert.Equal(battle.battleRoom.GetSimulatorHashValueLast(), SimBattleStage.battleRoom.GetSimulatorHashValueLast());
	}

	[Fact]
	public void RecordsStrategyTabListsTheBattlesWhoseDetailPlaysTheRtsReplayFromTheReplayAddress()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		New_BattleRecordDlg records = OpenRecords();
		server.Expect(ePACKET_ID.GS_PLUNDER_RESULT_GET_REQ);
		Click(Button(records, "Strategy"));
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT2_GET_REQ).GetPacket<GS_PVP_PLUNDER_RESULT2_GET_REQ>().page);

		PVP_BATTLE_RECORD_INFO record = new PVP_BATTLE_RECORD_INFO { GroundMapKind = 1, AttackDate = "20261202".ToCharArray(), EndTimeElapse = 90, PlunderID = 56, WinTeamID = 0 };
		record.UserInfo[0] = new PVP_BATTLE_RECORD_USER_INFO { UserID = NrTSingleton<CUser>.Instance.UID, TeamID = 0, NickName = "player".ToCharArray(), KillCount = 2 };
		record.UserInfo[1] = new PVP_BATTLE_RECORD_USER_INFO { UserID = Raider, TeamID = 1, NickName = "raider".ToCharArray() };
		// The server's page: a battle of the player against the raider; the row's detail shows its two sides.
		server.Reply(() => Button(records, "Btn_Detail") != null, GameHarness.Packet(ePACKET_ID.GS_PVP_PLUNDER_RESULT2_GET_ACK, new GS_PVP_PLUNDER_RESULT2_GET_ACK { page = 1, page_battle_records_num = 1, total_battle_records_num = 1 }, record));

		Click(Button(records, "Btn_Detail"));
		PVP_BattleRecordDetailDlg detail = UIFormManager.Instance.FindUIForm<PVP_BattleRecordDetailDlg>("PVP_BattleRecord_Detail_New");
		Assert.Equal("raider", detail.UIObject.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "Label_Name").ElementAt(1).text);

		// Its replay (a small battle's, as the test has one): downloaded from the login's replay
		// address and played to the end in the RTS replay stage.

		Simulator.Simulator battle = PlayReplay(detail, "pvp/20261202/56.zip");
		Assert.Equal(Scene.Type.TUTORIAL, Scene.CurScene);
		Assert.Equal(battle.battleRoom.GetSimulatorHashValueLast(), SimBattleStage.battleRoom.GetSimulatorHashValueLast());
	}

	/// <summary>
	/// A small siege played headless; its replay zipped where the server stand-in serves the
	/// replay address (a folder of the test's own) under that name; the detail's replay button,
	/// and frames until the replay stage's battle ends. The battle scene's objects are made as
	/// its scene loads.
	/// </summary>
	static Simulator.Simulator PlayReplay(UIForm detail, string name)
	{
		Simulator.Simulator battle = SimulatorTests.SetUpSiege(99);
		SimulatorTests.RunToEnd(battle);
		string folder = Path.Combine(Path.GetTempPath(), "replays-" + Guid.NewGuid().ToString("N"));
		try
		{
			string zip = Path.Combine(folder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(zip));
			string json = Path.Combine(folder, "replay.json");
			Assert.Equal(string.Empty, battle.SaveReplay(json));
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
				archive.CreateEntryFromFile(json, "replay.json");
			GameHarness.s_standIn.ReplayFolder = folder;
			BattleJobsTests.BattleSceneObjects.Make();
			Click(Button(detail, "Btn_Replay"));
			GameHarness.RunFrames(3000, () => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.IsEndGame);
		}
		finally
		{
			Directory.Delete(folder, true);
		}
		return battle;
	}

	/// <summary>The lobby's record object picked, as its camera hands a tap on it to the lobby: the records dialog.</summary>
	static New_BattleRecordDlg OpenRecords()
	{
		GameObject record = GameObject.Find(eString.Get(LobbyObj.eStrObj.LobbyRecord));
		GlobalFunc.Get_LobbyCameraController().gameObject.SendMessage("SelectLobbyObj", record);
		GameHarness.RunFrames(90, () => !LobbyStage.lobby.IsNowCameraMove());
		New_BattleRecordDlg dlg = UIFormManager.Instance.FindUIForm<New_BattleRecordDlg>(New_BattleRecordDlg.UI_NAME);
		Assert.True(dlg != null && dlg.Visible);
		return dlg;
	}

	/// <summary>The dialog's active button of that name, if any.</summary>
	static UIButtonEx Button(UIForm dlg, string name)
	{
		return dlg.UIObject.GetComponentsInChildren<UIButtonEx>(true).FirstOrDefault(b => b.name == name && b.gameObject.activeInHierarchy);
	}

	static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(1, () => false);
	}

	static string Label(Transform root, string name)
	{
		return root.GetComponentsInChildren<UILabel>(true).First(l => l.name == name).text;
	}
}
