using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PROTOCOL;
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
		// Before the tutorial's last quest, revenge does not ask for an army of 20.
		using GameHarness.GameServer server = GameHarness.Lobby(completedQuests: new string[0]);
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
		Simulator.Simulator battle = PlayReplay(detail, "siege/20261201/55.zip", SimulatorTests.SetUpSiege(99));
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

		// Its replay: downloaded from the login's replay address and played to the end in the RTS
		// replay stage, the observe dialog showing it with its minimap.
		Simulator.Simulator battle = PlayReplay(detail, "pvp/20261202/56.zip", RankedBattle());
		Assert.Equal(Scene.Type.TUTORIAL, Scene.CurScene);
		Assert.Equal(battle.battleRoom.GetSimulatorHashValueLast(), SimBattleStage.battleRoom.GetSimulatorHashValueLast());
		Assert.True(UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>(PVP_ObserveMainDlg.FORM_NAME).Visible);
		Assert.NotNull(PvpMiniMap.Instance.UiMiniMap);
	}

	[Fact]
	public void CastleGuildWarEnterAppliesAndTheMatchedRivalsMapPieceStartsTheGuildSiegeWhoseEndSendsTheResult()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Guild(server);
		BattleJobsTests.Army(server, 30);
		PVPContentsMenuDlg menu = OpenContents(server);
		Click(menu.UIObject.transform.Find("DragPanel/MenuGrid/PvpContentsMenu_2/Button_Join"));
		Castle_GuildWarDlg war = UIFormManager.Instance.FindUIForm<Castle_GuildWarDlg>(Castle_GuildWarDlg.FORM_NAME);
		Assert.NotNull(war);

		// Its enter button applies the player; the server takes him.
		Click(war.UIObject.transform.Find("BeforMatching/Button_Enter"));
		GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ apply = server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ).GetPacket<GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ>();
		Assert.Equal(1, apply.byIsSiegeBattleApply);
		long me = NrTSingleton<CUser>.Instance.UID;
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK, new GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK { byIsSiegeBattleApply = 1, i64UID = me, NickName = "Me".ToCharArray() }));

		// A member applies and withdraws, and another applies in his row: the master's remove
		// button on that row removes the one it shows.
		foreach ((long uid, byte on) in new[] { (Raider + 1, (byte)1), (Raider + 1, (byte)0), (Raider + 2, (byte)1) })
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK, new GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK { byIsSiegeBattleApply = on, i64UID = uid, NickName = "other".ToCharArray() }));
		Click(war.UIObject.GetComponentsInChildren<UIButtonEx>(true).Last(b => b.name == "Button_Remove"));
		Assert.Equal(Raider + 2, server.Expect(ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ).GetPacket<GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ>().i64UID);
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK, new GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK { byIsSiegeBattleApply = 0, i64UID = Raider + 2, NickName = "other".ToCharArray() }));

		// The matching ends: the server's rival guild and its member.
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_SIEGEGUILDBATTLE_SET_NFY, new GS_SIEGEGUILDBATTLE_SET_NFY { byState = (byte)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END }));
		server.Expect(ePACKET_ID.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ);
		Func<Castle_GuildWar_RivalSelectDlg> rivals = () => UIFormManager.Instance.FindUIForm<Castle_GuildWar_RivalSelectDlg>(Castle_GuildWar_RivalSelectDlg.FORM_NAME);
		server.Reply(300, () => rivals() != null, GameHarness.Packet(ePACKET_ID.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK, new GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK { strGuildName = "Wolves".ToCharArray(), i32TargetUserCnt = 1, i64TargetGuildID = 901 },
			new SIEGEGUILDBATTLE_MATHCING_TARGET_INFO { i64UID = Raider, szNickName = "raider".ToCharArray() }));
		Assert.NotNull(rivals());

		// The rival's piece on the map searches him.
		Click(rivals().UIObject.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == "MapPiece"));
		Assert.Equal(Raider, server.Expect(ePACKET_ID.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ).GetPacket<GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ>().TargetUID);
		// The server's target: the rival's castle with one bank; the guild siege starts on it.
		Simulator.Simulator sim = BattleJobsTests.Battle(server, GameHarness.Packet(ePACKET_ID.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK,
			new GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK { MapUniq = 1, RandSeed = 7, DefenseUID = Raider, ID = "raider".ToCharArray(), DefensePalaceLevel = 1, BuildCnt = 1, SearchOwnerCostSub_TotalRice = 4900 },
			new TARGET_BUILD_INFO { i64IDX = 100, i16Cell_X = 16, i16Cell_Y = 16, i32BuildKind = 3, i32Level = 1 }));
		Assert.Equal("siege_guildbattle", GlobalFunc.battle_mode);

		// Three swordmen dropped destroy the bank; the end sends the guild siege's result.
		BattleJobsTests.SwordmenEndTheBattle(server, sim);
		GS_SIEGEGUILDBATTLE_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_SIEGEGUILDBATTLE_RESULT_SET_REQ).GetPacket<GS_SIEGEGUILDBATTLE_RESULT_SET_REQ>();
		Assert.Equal(100, result.DestroyPercent);
		Assert.Equal(1, result.IsWinner);
	}

	[Fact]
	public void AGmInObserveModeFollowsTheServersBattleInTheObserveDialogUntilItsResultTakesHimBackToTheLobby()
	{
		using GameHarness.GameServer server = GameHarness.Lobby(100);
		long me = NrTSingleton<CUser>.Instance.UID;
		long red = me + 1, blue = me + 2;
		try
		{
			// The GM button's list: its observe command turns the observe mode on.
			Click(UIFormManager.Instance.FindUIForm<GMButtonDlg>("GMButton").UIObject.transform.Find("Button_GM"));
			Click(UIFormManager.Instance.FindUIForm<GMListDlg>("GMList").UIObject.transform.Find("Button_Event21"));
			Assert.True(NrTSingleton<CUser>.Instance.IsObserveMode);

			// The server's match of two other players, teams 1 and 2: the observe dialog shows both.
			GS_PVP_USERS_BATTLEINFO_NFY match = BattleJobsTests.Match(1, red, blue);
			for (int i = 0; i < 2; ++i)
			{
				match.UserInfos[i].Team = (byte)(i + 1);
				match.UserInfos[i].NickName = (i == 0 ? "red" : "blue").ToCharArray();
			}
			Simulator.Simulator sim = BattleJobsTests.Battle(server, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, match));
			PVP_ObserveMainDlg dlg = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>(PVP_ObserveMainDlg.FORM_NAME);
			Assert.True(dlg != null && dlg.Visible);
			long[] room = { red, blue, 0, 0 };
			foreach (int key in new int[] { 0, 3 })
				server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = key, i64UIDs = room }));
			string[] shown = dlg.UIObject.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();
			Assert.Contains("red", shown);
			Assert.Contains("blue", shown);

			// Blue leaves in a key frame: red's team wins, and the observer's result says it is an
			// observer's.
			server.Reply(() => sim.battleRoom.IsEndGame, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = 1, i32SrvFrame = 6, i64UIDs = room },
				new SYNC_HEADER_INFO { i32HeaderID = (int)ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_NFY }, new GS_PVP_PLUNDER_DROPOUT_NFY { UID = blue, i32FrameSync = 7 }));
			Assert.Equal(1, sim.battleRoom.winTeam);
			GS_PVP_PLUNDER_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_SET_REQ>();
			Assert.Equal((byte)eBattleResult.OBSERVERRESULT, result.byResultType);

			// The server's result for observers names the winners; its box's button leaves for the lobby.
			server.Reply(() => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type2")?.Visible == true,
				GameHarness.Packet(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY, new GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY { i32UserInfoCnt = 2, byWinnerTeam = 1 },
					new OBSERVE_USER_INFO { i32UsersTeamID = 1, i64UID = red, NickName = "red".ToCharArray() }, new OBSERVE_USER_INFO { i32UsersTeamID = 2, i64UID = blue, NickName = "blue".ToCharArray() }));
			Click(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type2").UIObject.transform.Find("Button_Yes"));
			Assert.Equal(me, server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_EXIT_REQ>().i64UID);
			Assert.Empty(LobbyMenuMoreTests.Faults(() => GameHarness.RunFrames(300, () => { GameHarness.LobbyScene(); return GameHarness.LobbyMainOpen(); })));
			Assert.True(GameHarness.LobbyMainOpen());
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
			// A GM's observe mode outlives his login; the tests after this one play.
			NrTSingleton<CUser>.Instance.IsObserveMode = false;
		}
	}

	/// <summary>The player's guild as the server sends it: he is its master, its only member.</summary>
	internal static void Guild(GameHarness.GameServer server)
	{
		server.Reply(() => NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 900,
			GameHarness.Packet(ePACKET_ID.GS_NEWGUILD_INFO_ACK, new GS_NEWGUILD_INFO_ACK { i16NumGuildMembers = 1, i64GuildID = 900, strGuildName = "Eagles".ToCharArray(), i16MaxMemberNum = 30 },
				new NEWGUILDMEMBER_INFO { i64PersonID = NrTSingleton<CUser>.Instance.UID, strCharName = "Me".ToCharArray(), ui8MemberRank = (byte)GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER }));
	}

	/// <summary>The lobby's PvP contents button: the contents menu, whose opening asks for the guild battle's league step.</summary>
	internal static PVPContentsMenuDlg OpenContents(GameHarness.GameServer server)
	{
		LobbyMainDlg lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
		Click(lobby.UIObject.GetComponentsInChildren<UIButton>(true).First(b => b.name == "Button_PvpContents"));
		PVPContentsMenuDlg menu = UIFormManager.Instance.FindUIForm<PVPContentsMenuDlg>(PVPContentsMenuDlg.FORM_NAME);
		Assert.NotNull(menu);
		LeagueStep(server, GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN, false);
		return menu;
	}

	/// <summary>The guild battle's league step asked for, as the server answers it, and whether the player's guild (matched) and he joined.</summary>
	internal static void LeagueStep(GameHarness.GameServer server, GameDef.E_PVP_GUILDBATTLE_STATE step, bool joined)
	{
		server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ);
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK, new GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK { byType = (byte)step, i64GuildBattleTime = 3600 }));
		server.Expect(ePACKET_ID.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ);
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK, new GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_ACK { byIsGuildJoin = (byte)(joined ? 1 : 0), byIsMatchedGuild = (byte)(joined ? 1 : 0), byIsExistUser = (byte)(joined ? 1 : 0) }));
	}

	/// <summary>
	/// A ranked battle played headless on map 1: the player's team 1 against the raider's team 2,
	/// who leaves at frame 2.
	/// </summary>
	static Simulator.Simulator RankedBattle()
	{
		Simulator.Simulator sim = new Simulator.Simulator(false, false);
		sim.skipSync = true;
		sim.SetInteropCallback(() => new DummyUnitViewer(), () => new DummyBattleViewer(), null, null);
		long me = NrTSingleton<CUser>.Instance.UID;
		sim.EnqueSyncMessage(new Simulator.SimInitData(10, 0.05f, 1, 1, 0, (int)Simulator.SimBattleRoom.eType.PVP_RANKING, true, 7, 0, 0, me, false, 0, 60f, 0f, -10000L, "plain24", 0, 0, false));
		sim.battleRoom.LoadMap4Server(1);
		sim.battleRoom.PvPMapIndex = 1;
		sim.EnqueSyncMessage(new Simulator.SimAddPlayer(me, "player", 1, 0, 0, 1, 1, string.Empty, 0, new System.Collections.Generic.List<Simulator.PVP_REINFORCEMENT_INFO>(), 1000, 0, new System.Collections.Generic.List<int>(), null));
		sim.EnqueSyncMessage(new Simulator.SimAddPlayer(Raider, "raider", 1, 0, 0, 2, 1, string.Empty, 0, new System.Collections.Generic.List<Simulator.PVP_REINFORCEMENT_INFO>(), 1000, 0, new System.Collections.Generic.List<int>(), null));
		sim.EnqueSyncMessage(new Simulator.SimMsgAfterSetting());
		sim.StartClientBattle();
		sim.EnqueSyncMessage(new Simulator.SimMsgPlunderDropOut(2, Raider));
		return sim;
	}

	/// <summary>
	/// The battle played headless to its end; its replay zipped where the server stand-in serves the
	/// replay address (a folder of the test's own) under that name; the detail's replay button,
	/// and frames until the replay stage's battle ends. The battle scene's objects are made as
	/// its scene loads.
	/// </summary>
	static Simulator.Simulator PlayReplay(UIForm detail, string name, Simulator.Simulator battle)
	{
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

	internal static void Click(Component button)
	{
		button.gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(1, () => false);
	}

	static string Label(Transform root, string name)
	{
		return root.GetComponentsInChildren<UILabel>(true).First(l => l.name == name).text;
	}
}
