using System;
using System.Linq;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BattleJobsTests
{
	const int Bank = 3;
	const int Swordman = 1004;
	const int Archer = 1005;
	const int General = 1021;

	[Fact]
	public void CastlePanelsAttackWithThirtySwordmenSearchesATargetWhoseReplyStartsTheSiege()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		LobbyCastleDlg castle = OpenCastle();

		Button(castle, "Attack").SendMessage("OnClick");
		Assert.Equal((byte)PlunderType.SIMULATOR_ATTACK, server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ).GetPacket<GS_PLUNDER_TARGET_SEARCH_REQ>().Type);

		// The server's target: one bank of the defender; the siege stage starts on it with the
		// player's swordmen in reserve.
		Battle(server, Target());
		Assert.Equal("siege_battle", GlobalFunc.battle_mode);
		SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Equal(SimBattleRoom.eType.SIEGE, room.Type);
		Assert.Single(room.GetUserUnitList(2), u => u.Kind == Bank);
	}

	[Fact]
	public void TerritoryHudsAttackOpensTheAttackDialogOnTheSiegeQuestLineWhoseAttackSearchesATarget()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		SelectAttackDlg dlg = AttackDialog(server);
		Assert.Equal("The border fort", dlg.UIObject.transform.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Label_ChapterTitle").text);
		// A new player's attack is locked until its unlock effect has played; then the server is
		// told, and the button searches.
		int[] flags = { server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ).GetPacket<GS_USER_ACTION_FLAG_SET_REQ>().actionFlag, server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ).GetPacket<GS_USER_ACTION_FLAG_SET_REQ>().actionFlag };
		Assert.Contains((int)PROTOCOL.ActionFlag.WARZONE_COCCUPATION, flags);
		Button(dlg, "Button_RealAttack").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ);
	}

	[Fact]
	public void AfterTheHudsNextEnemySearchTheSwordmenDroppedInTheSecondBattleDestroyItsBank()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Simulator.Simulator first = Plunder(server);

		// The HUD's next-enemy button searches again; the reply starts a new battle on the target,
		// the first battle's objects gone with it.
		Func<UIButton> next = () => UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New7")?.UIObject.GetComponentsInChildren<UIButton>(true).FirstOrDefault(b => b.name == "Button_FindEnemy");
		GameHarness.RunFrames(600, () => next() != null);
		next().gameObject.SendMessage("OnClick");
		Assert.Equal(3, server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ).GetPacket<GS_PLUNDER_TARGET_SEARCH_REQ>().Type);
		Simulator.Simulator sim = null;
		Assert.Empty(LobbyMenuMoreTests.Faults(() => sim = Battle(server, Target())));

		SwordmenEndTheBattle(server, sim);
		GS_PLUNDER_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PLUNDER_RESULT_SET_REQ>();
		Assert.Equal(100, result.DestroyPercent);
		Assert.Equal(1, result.IsWinner);
	}

	[Fact]
	public void TheSwordmanAndTheArcherPickedOnTheDeployBarDropWhereTheFingerTouchesTheMap()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30, 10);
		Button(OpenCastle(), "Attack").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ);
		// The battle's interface is set up to its end: the deploy bar and the general bar.
		Simulator.Simulator sim = null;
		Assert.Empty(LobbyMenuMoreTests.Faults(() => sim = Battle(server, Target())));
		BattlePlayer player = sim.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

		// He picks the deploy bar's slots of his swordmen and of his archers, each followed by a
		// touch on the map.
		AttackMainDlg hud = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New7");
		foreach (int kind in new[] { Swordman, Archer })
		{
			UIToggle slot = hud.UIObject.GetComponentsInChildren<UIToggle>(true).First(t => t.GetComponent<UIButtonEx>() != null && t.GetComponent<UIButtonEx>().data is string data && data.StartsWith(kind + ",Unit"));
			slot.gameObject.SendMessage("OnClick");
			Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint(new Vector3(12f, 0f, kind == Swordman ? 10f : 8f));
			Input.SimulateTouch(new Vector2(screen.x, screen.y));
			GameHarness.RunFrames(10, () => player.GetUnitList().Any(u => u.Kind == kind));
		}

		Assert.Equal(new[] { Swordman, Archer }, player.GetUnitList().Select(u => u.Kind));
		BattleUnit archer = player.GetUnitList()[1];
		Assert.Equal(12.0, archer.Pos.x, 1);
		Assert.Equal(8.0, archer.Pos.z, 1);
		Assert.Equal(29, player.GetReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL)[Swordman].value);
		Assert.Equal(9, player.GetReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL)[Archer].value);
	}

	[Fact]
	public void FreeBattleListsTheRoomsAndItsQuickStartAsksForARoomWithTheGeneralsNation()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		PVP_FreeRoomListDlg list = FreeRoomList(server);

		Button(list, "Btn_FastEnter").SendMessage("OnClick");
		GS_PVP_QUICKSTART_REQ quick = server.Expect(ePACKET_ID.GS_PVP_QUICKSTART_REQ).GetPacket<GS_PVP_QUICKSTART_REQ>();
		Assert.Equal(1021, quick.i32SelectGeneral);
		Assert.Equal(1, quick.bySelectGeneral_Nation);
	}

	[Fact]
	public void TheRankedBattleOpensWithItsGeneralPickerAndItsStartAsksForAMatchWithTheGeneralPicked()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// The ranked battle's start waits hidden in the lobby; the strategy table's button opens
		// it, and it opens the general picker.
		PVP_RankingStartDlgNew start = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>(string.Empty);
		Assert.False(start.Visible);
		Button(Strategy(server), "RankingBattle").SendMessage("OnClick");
		GameHarness.RunFrames(60, () => UIFormManager.Instance.FindUIForm<PVP_GeneralChange>(string.Empty) != null);
		PVP_GeneralChange picker = UIFormManager.Instance.FindUIForm<PVP_GeneralChange>(string.Empty);
		Assert.True(start.Visible && picker.Visible);

		picker.UIObject.transform.Find("General/Slot1/pvp_seletedGeneral").gameObject.SendMessage("OnClick");
		Button(start, "Btn_Start").SendMessage("OnClick");
		GS_PVP_RANKINGBATTLE_REQ req = server.Expect(ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ).GetPacket<GS_PVP_RANKINGBATTLE_REQ>();
		Assert.Equal((General, (byte)GameDef.E_RANKBATTLE_TYPE.ManToNPC), (req.SelectGeneral, req.bySearchType));

		// The server takes it: the wait for a match shows, and its cancel asks the server to stop.
		Func<PVP_WaitingRankingBattleDlg> waiting = () => UIFormManager.Instance.FindUIForm<PVP_WaitingRankingBattleDlg>("PVP_WaitingRankingBattle");
		server.Reply(() => waiting() != null && waiting().Visible, GameHarness.Packet(ePACKET_ID.GS_PVP_RANKINGBATTLE_ACK, new GS_PVP_RANKINGBATTLE_ACK()));
		Assert.False(start.Visible);
		Button(waiting(), "Btn_RoomMake").SendMessage("OnClick");
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ).GetPacket<GS_PVP_RANKINGBATTLE_REQ>().byCancel);
		Assert.True(RankingBattleAdviceManager.Instance.GetWantAdvice());
	}

	[Fact]
	public void AMadeRoomsPartyInviteSendsAnInviteToTheRecentPlayerPicked()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// He makes a room on the normal map; the server's reply opens it with him as its chief.
		PVP_FreeRoomDlg room = MadeRoom(server);

		// The room's invite button opens the party invite, which asks for the recent opponents; the
		// server names one, online.
		Button(room, "Btn_Invite").SendMessage("OnClick");
		PVP_PartyInviteDlg invite = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>(TypeForm.PVP_PartyInvite2);
		Assert.NotNull(invite);
		server.Expect(ePACKET_ID.GS_RECENT_BATTLE_USERLIST_ONLINE_REQ);
		GS_RECENT_BATTLE_USERLIST_ONLINE_ACK recent = new GS_RECENT_BATTLE_USERLIST_ONLINE_ACK();
		recent.NickName[0].NickName = Name("rival");
		recent.IsOnline[0] = 1;
		server.Reply(() => invite.UIObject.GetComponentsInChildren<UIButtonEx>(true).Any(b => b.name == "Button_Include"), NkPacketFormat.MakePacket((int)ePACKET_ID.GS_RECENT_BATTLE_USERLIST_ONLINE_ACK, recent));

		// He takes the rival into the party and invites.
		Button(invite, "Button_Include").SendMessage("OnClick");
		Button(invite, "Button_Invite").SendMessage("OnClick");
		GS_PVP_INVITE_REQ req = server.Expect(ePACKET_ID.GS_PVP_INVITE_REQ).GetPacket<GS_PVP_INVITE_REQ>();
		Assert.Equal("rival", TKString.NEWString(req.RecvNick));
		Assert.Equal((9, NrTSingleton<CUser>.Instance.UID), (req.i32RoomID, req.i64SendUID));
	}

	/// <summary>The free battle's room made on the normal map, as the server's reply opens it.</summary>
	internal static PVP_FreeRoomDlg MadeRoom(GameHarness.GameServer server)
	{
		PVP_FreeRoomListDlg list = FreeRoomList(server);
		Button(list, "Btn_RoomMake").SendMessage("OnClick");
		PVP_MakeRoomDlg make = UIFormManager.Instance.FindUIForm<PVP_MakeRoomDlg>(TypeForm.PVP_MakeRoom2);
		Button(make, "Checkbox_Normal").SendMessage("OnClick");
		Button(make, "Btn_MakeRoom").SendMessage("OnClick");
		Assert.False(UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>(PVP_FreeRoomDlg.FORM_NAME).Visible);
		GS_PVP_CREATEROOM_REQ create = server.Expect(ePACKET_ID.GS_PVP_CREATEROOM_REQ).GetPacket<GS_PVP_CREATEROOM_REQ>();
		Assert.Equal((1, (byte)2, General), (create.i32SelectGroundKind, create.byBattleType, create.i32SelectGeneral));
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_CREATEROOM_ACK, new GS_PVP_CREATEROOM_ACK { i32RoomID = 9, byBattleType = 2, byUserType = create.byUserType, i32GroundMapKind = 1, i32PvpMapKind = 1, i32MaxRoomUser = 2, i32SelectGeneral = General, bySelectGeneral_Nation = 1 }));
		PVP_FreeRoomDlg room = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>(PVP_FreeRoomDlg.FORM_NAME);
		Assert.True(room != null && room.Visible);
		return room;
	}

	/// <summary>A nickname as the packets carry it.</summary>
	static char[] Name(string name)
	{
		return name.PadRight(21, '\0').ToCharArray();
	}

	[Fact]
	public void ARivalsDropOutInAKeyFrameWinsTheRankedBattleWhichSendsItsResultAndShowsIt()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		long rival = me + 1;
		try
		{
			// The server's match: the player and a rival on map 1, the high latency (a key frame
			// every 3 simulator frames).
			GS_PVP_USERS_BATTLEINFO_NFY start = Match(1, me, rival);
			Simulator.Simulator sim = Battle(server, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, start));
			GS_PVP_PLUNDER_RESULT_SET_REQ result = RivalLeaves(server, sim, me, rival);
			Assert.Equal(9, result.i32RoomID);
			Assert.Equal(sim.battleRoom.winTeam, result.byWinnerTeam);

			// The server's result shows the player's victory.
			server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME) != null,
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_NFY, new GS_PVP_PLUNDER_RESULT_SET_NFY { byWinnerTeam = result.byWinnerTeam, i64UIDs = new long[] { me, rival, 0, 0, 0 } }));
			Assert.NotNull(UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME));
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void TheResultShowsThePlayersOwnExploitWhenTheServerListsTheRivalFirst()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		long rival = me + 1;
		try
		{
			// A free battle's match, whose result shows the player's exploit.
			GS_PVP_USERS_BATTLEINFO_NFY start = Match(1, me, rival);
			GS_PVP_MATCHBATTLE_USERINFO_NFY match = new GS_PVP_MATCHBATTLE_USERINFO_NFY { byBattleType = (byte)GameDef.E_PVP_BattleType.eFreeBattle, i32RoomID = 9, i32GroundMapKind = 1 };
			for (int i = 0; i < 2; ++i)
				match.SlotInfo[i] = start.UserInfos[i];
			Simulator.Simulator sim = Battle(server,
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_MATCHBATTLE_USERINFO_NFY, match),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_BATTLESTART_NFY, new GS_PVP_BATTLESTART_NFY { i32RoomID = 9, i64ChiedUID = me, byBattleType = (byte)GameDef.E_PVP_BattleType.eFreeBattle }),
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, start));
			GS_PVP_PLUNDER_RESULT_SET_REQ result = RivalLeaves(server, sim, me, rival);

			// The server's result lists the rival before the player; the player's reward is his own.
			server.Reply(() => UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME)?.Visible == true,
				NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_NFY, new GS_PVP_PLUNDER_RESULT_SET_NFY { byWinnerTeam = result.byWinnerTeam, i64UIDs = new long[] { rival, me, 0, 0, 0 }, i32RewardExploit = new[] { 30, 120, 0, 0, 0 } }));
			PVP_BattleResultDlg shown = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
			Assert.Equal("120", shown.UIObject.GetComponentsInChildren<Transform>(true).First(t => t.name == "Reward_Exploit").Find("Label_Point").GetComponent<UILabel>().text);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	/// <summary>
	/// A started battle of room 9 of the player and his rival at the high latency: its first key
	/// frames, the rival's drop-out in the next, the end frame the server names; the result the
	/// game sends.
	/// </summary>
	internal static GS_PVP_PLUNDER_RESULT_SET_REQ RivalLeaves(GameHarness.GameServer server, Simulator.Simulator sim, long me, long rival)
	{
		Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_STANDBY_REQ).GetPacket<GS_PVP_STANDBY_REQ>().i32RoomID);
		long[] room = { me, rival, 0, 0 };
		foreach (int key in new int[] { 0, 3 })
		{
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = key, i64UIDs = room }));
			server.Expect(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY);
		}

		// The rival leaves: the server puts his drop-out in its next key frame.
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = 1, i32SrvFrame = 6, i64UIDs = room },
			new SYNC_HEADER_INFO { i32HeaderID = (int)ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_NFY }, new GS_PVP_PLUNDER_DROPOUT_NFY { UID = rival, i32FrameSync = 7 }));
		GameHarness.RunFrames(60, () => sim.battleRoom.IsEndGame);
		Assert.True(sim.battleRoom.IsEndGame);
		Assert.Equal(sim.battleRoom.GetPlayer(me).teamID, sim.battleRoom.winTeam);

		// The end frame goes to the server, which names the frame all stop at; the result follows.
		int end = server.Expect(ePACKET_ID.GS_BATTLE_ENDSIM_REQ).GetPacket<GS_BATTLE_ENDSIM_REQ>().SimFrame;
		Assert.True(end >= 7);
		server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_BATTLE_ENDSIM_NFY, new GS_BATTLE_ENDSIM_NFY { SrvFrame = 12 }),
			GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = 9, i64UIDs = room }),
			GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = 12, i64UIDs = room }));
		return server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_SET_REQ>();
	}

	[Fact]
	public void TheAttackDialogsStoryEntersTheSiegeQuestWhoseBattleSendsItsResultAndTheAnswerCompletesIt()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Army(server, 30);
		SelectAttackDlg dlg = AttackDialog(server);
		// Its buttons wait for the unlock effects of a new player.
		server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ);
		server.Expect(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ);

		// The story button starts the quest the dialog shows; the server's entry starts its battle
		// against the quest's bank.
		Button(dlg, "Button_Practice").SendMessage("OnClick");
		GS_QUEST_BATTLE_ENTER_REQ enter = server.Expect(ePACKET_ID.GS_QUEST_BATTLE_ENTER_REQ).GetPacket<GS_QUEST_BATTLE_ENTER_REQ>();
		Assert.Equal("002.01.001", QuestManager.MakeCode(enter.QuestPackageKind, enter.QuestGroupKind, enter.QuestKind));
		Simulator.Simulator sim = Battle(server, GameHarness.Packet(ePACKET_ID.GS_QUEST_BATTLE_ENTER_ACK, new GS_QUEST_BATTLE_ENTER_ACK { MapUniq = 1, QuestPackageKind = 2, QuestGroupKind = 1, QuestKind = 1, BuildCnt = 1 },
			new TARGET_QUEST_BUILD_INFO { i64IDX = 100, i16Cell_X = 16, i16Cell_Y = 16, i32BuildKind = Bank, i32Level = 1 }));
		Assert.Equal("siege_quest", GlobalFunc.battle_mode);
		Assert.Equal(SimBattleRoom.eType.SIEGE_QUEST, sim.battleRoom.Type);

		// His swordmen destroy the bank: the quest's goal (half destroyed) is reached.
		SwordmenEndTheBattle(server, sim);
		GS_QUEST_BATTLE_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ).GetPacket<GS_QUEST_BATTLE_RESULT_SET_REQ>();
		Assert.Equal(1, result.Complete);
		Assert.Equal(100, result.BuildingDestroyRate);

		server.Reply(() => NrTSingleton<QuestManager>.Instance.IsComplete(2, 1, 1),
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_QUEST_COMPLETE_ACK, new GS_QUEST_COMPLETE_ACK { QuestPackageKind = 2, QuestGroupKind = 1, QuestKind = 1, Complete = 1, RewardRice = 500 }));
		Assert.True(NrTSingleton<QuestManager>.Instance.IsComplete(2, 1, 1));
	}

	/// <summary>The castle panel's way to the territory, whose HUD's attack button opens the attack dialog.</summary>
	static SelectAttackDlg AttackDialog(GameHarness.GameServer server)
	{
		Button(OpenCastle(), "GoCastle").SendMessage("OnClick");
		Assert.Equal((int)Define.eMoveScenePos.TOWN, server.Expect(ePACKET_ID.GS_MOVE_SCENE_POS_NFY).GetPacket<GS_MOVE_SCENE_POS_NFY>().ScenePos);
		Func<MainDlg> hud = () => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		Army(server, 30);
		GameHarness.RunFrames(150, () => hud() != null && hud().Visible);
		Assert.NotNull(hud());

		hud().UIObject.GetComponentsInChildren<UIButton>(true).First(b => b.name == "Button_Attack").gameObject.SendMessage("OnClick");
		SelectAttackDlg dlg = UIFormManager.Instance.FindUIForm<SelectAttackDlg>("SelectAttack5");
		Assert.NotNull(dlg);
		return dlg;
	}

	[Fact]
	public void ACustomMapPickedInAMadeRoomIsPlayedToItsEndOnWhatItsDataPlaces()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		long me = NrTSingleton<CUser>.Instance.UID;
		long rival = me + 1;
		try
		{
			// The make-room dialog's custom map tab, taken again with one tap after the normal map
			// tab, lists the custom map (kinds above 1000000 are custom maps: 1000001 is the first
			// of usemapcontrol); he picks it and makes the room.
			PVP_FreeRoomListDlg list = FreeRoomList(server);
			Button(list, "Btn_RoomMake").SendMessage("OnClick");
			PVP_MakeRoomDlg make = UIFormManager.Instance.FindUIForm<PVP_MakeRoomDlg>(TypeForm.PVP_MakeRoom2);
			Button(make, "Checkbox_Normal").SendMessage("OnClick");
			Button(make, "Checkbox_Raid").SendMessage("OnClick");
			Assert.False(Button(make, "Checkbox_Normal").GetComponent<UIToggle>().value);
			UIButtonEx map = Assert.Single(make.UIObject.GetComponentsInChildren<UIButtonEx>(false), b => b.name.StartsWith("MapSelectList_"));
			map.gameObject.SendMessage("OnClick");
			Button(make, "Btn_MakeRoom").SendMessage("OnClick");
			GS_PVP_CREATEROOM_REQ create = server.Expect(ePACKET_ID.GS_PVP_CREATEROOM_REQ).GetPacket<GS_PVP_CREATEROOM_REQ>();
			Assert.Equal((1000001, (byte)4, 2), (create.i32SelectGroundKind, create.byBattleType, create.i32MaxRoomUser));
			server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_CREATEROOM_ACK, new GS_PVP_CREATEROOM_ACK { i32RoomID = 9, byBattleType = 4, byUserType = create.byUserType, i32GroundMapKind = 1000001, i32PvpMapKind = 1, i32MaxRoomUser = 2, i32SelectGeneral = General, bySelectGeneral_Nation = 1 }));
			PVP_FreeRoomDlg room = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>(PVP_FreeRoomDlg.FORM_NAME);
			Assert.True(room != null && room.Visible);

			// A rival takes the second seat, ready; the chief's start counts down and asks for the battle.
			PVP_USER_INFO seat = new PVP_USER_INFO { UID = rival, IsSlotInPlayer = true, Team = 2, bySlotIndex = 1, Level = 1, Nation = 1, IsReady = 1, Kind = General };
			server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = 1, userslot = seat, i32RoomChangeType = (int)PVPROOM_TYPE_CHANGE.EM_PVPROOM_TYPE_CHANGE_READY }));
			Button(room, "Btn_Start").SendMessage("OnClick");
			server.Expect(ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ);
			server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_NFY, new GS_PVP_GAMESTART_COUNTDOWN_NFY { i64ChiefUID = me }));
			GameHarness.RunFrames(300, () => server.Unread > 0);
			Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_BOSS_GAMESTART_REQ).GetPacket<GS_PVP_BOSS_GAMESTART_REQ>().RoomID);

			// The server's match starts it: the map's tables fill the custom-map slots, its player
			// settings seat the two on their teams, and its data places his three archers before the
			// rival's palace.
			Simulator.Simulator sim = Battle(server, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, Match(1000001, me, rival)));
			Assert.Equal("usemap", GlobalFunc.battle_mode);
			Assert.Equal(1, sim.battleRoom.PvPMapIndex);
			Assert.NotNull(NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(General, GameDef.eBattleType.USEMAP));
			Assert.Equal((0, 1), (sim.battleRoom.GetPlayer(me).teamID, sim.battleRoom.GetPlayer(rival).teamID));
			Assert.Equal(3, sim.battleRoom.GetUserUnitList(me).Count(u => u.Kind == Archer));
			BattleUnit palace = Assert.Single(sim.battleRoom.GetUserUnitList(rival), u => u.Kind == GameDef.KIND_PALACE);

			// It runs on the server's key frames: the archers bring the palace down. A custom map
			// ends by its own rules, not with a palace: the rival leaves, which ends the battle with
			// his team the winner, and the result goes out.
			Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_STANDBY_REQ).GetPacket<GS_PVP_STANDBY_REQ>().i32RoomID);
			long[] seats = { me, rival, 0, 0 };
			int key = 0;
			for (; key < 600 && palace.HP > 0; key += 3)
			{
				server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = key, i64UIDs = seats }));
				server.Expect(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY);
			}
			Assert.Equal(0, palace.HP);
			Assert.False(sim.battleRoom.IsEndGame);
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = 1, i32SrvFrame = key, i64UIDs = seats },
				new SYNC_HEADER_INFO { i32HeaderID = (int)ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_NFY }, new GS_PVP_PLUNDER_DROPOUT_NFY { UID = rival, i32FrameSync = key + 1 }));
			GameHarness.RunFrames(60, () => sim.battleRoom.IsEndGame);
			Assert.Equal(0, sim.battleRoom.winTeam);
			int end = server.Expect(ePACKET_ID.GS_BATTLE_ENDSIM_REQ).GetPacket<GS_BATTLE_ENDSIM_REQ>().SimFrame;
			server.Reply(() => false, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_BATTLE_ENDSIM_NFY, new GS_BATTLE_ENDSIM_NFY { SrvFrame = end + 3 }),
				GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = key + 3, i64UIDs = seats }),
				GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = end + 3, i64UIDs = seats }));
			GS_PVP_PLUNDER_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ).GetPacket<GS_PVP_PLUNDER_RESULT_SET_REQ>();
			Assert.Equal((9, (byte)0), (result.i32RoomID, result.byWinnerTeam));
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	/// <summary>
	/// The server's match on a map: the player and a rival in the first two seats, the high
	/// latency (a key frame every 3 simulator frames).
	/// </summary>
	internal static GS_PVP_USERS_BATTLEINFO_NFY Match(int groundMapKind, long me, long rival)
	{
		GS_PVP_USERS_BATTLEINFO_NFY start = new GS_PVP_USERS_BATTLEINFO_NFY { GroundMapKind = groundMapKind, PvpMapKind = 1, i32RandSeed = 7, i32RoomId = 9, i8LatencyType = (sbyte)PVP_PingManager.E_LATENCY_TYPE.E_HIGH };
		long[] uids = { me, rival };
		for (int i = 0; i < 2; ++i)
		{
			start.UserInfos[i].UID = uids[i];
			start.UserInfos[i].IsSlotInPlayer = true;
			start.UserInfos[i].Team = (byte)i;
			start.UserInfos[i].MapPosIndex = i;
			start.UserInfos[i].Gold = 1000;
			foreach (PVP_REINFORCEMENT_INFO info in start.UserInfos[i].Reinforcmentinfo)
				info.Kind = -1;
		}
		return start;
	}

	[Fact]
	public void TheStrategyStoryMapsQuestEntersTheRtsQuestBattle()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		Simulator.Simulator sim = RtsQuest(server);
		Assert.Equal("pvp_quest", GlobalFunc.battle_mode);
		Assert.Equal(SimBattleRoom.eType.PVP_QUEST, sim.battleRoom.Type);
		GameHarness.RunFrames(100, () => false);
		Assert.True(sim.curSimFrame > 10);
		Assert.False(sim.battleRoom.IsEndGame);
	}

	/// <summary>
	/// The strategy panel's story map, its first station's quest started and the server's entry:
	/// the RTS quest's battle on map 1, against the quest's enemy.
	/// </summary>
	internal static Simulator.Simulator RtsQuest(GameHarness.GameServer server, params TARGET_QUEST_BUILD_INFO[] buildings)
	{
		Army(server, 30);
		LobbyStrategyDlg strategy = OpenPanel<LobbyStrategyDlg>(LobbyObj.eStrObj.TableStrategy);

		// The story button opens the RTS quest map; he taps its first station, then the start of
		// the quest it opens.
		Button(strategy, "Story").SendMessage("OnClick");
		QuestSelectDlg map = UIFormManager.Instance.FindUIForm<QuestSelectDlg>(QuestSelectDlg.UI_NAME);
		Assert.NotNull(map);
		GameHarness.RunFrames(30, () => false);
		map.UIObject.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == "QuestState_Selected" && b.data is string data && data.StartsWith("003.01.001")).gameObject.SendMessage("OnClick");
		PVP_QuestSelectBattleStartDlg start = UIFormManager.Instance.FindUIForm<PVP_QuestSelectBattleStartDlg>("PvP_QuestSelect_BattleStart");
		Assert.NotNull(start);
		Button(start, "BattleStartButton").SendMessage("OnClick");
		GS_QUEST_BATTLE_ENTER_REQ enter = server.Expect(ePACKET_ID.GS_QUEST_BATTLE_ENTER_REQ).GetPacket<GS_QUEST_BATTLE_ENTER_REQ>();
		Assert.Equal("003.01.001", QuestManager.MakeCode(enter.QuestPackageKind, enter.QuestGroupKind, enter.QuestKind));
		return Battle(server, GameHarness.Packet(ePACKET_ID.GS_QUEST_BATTLE_ENTER_ACK, new GS_QUEST_BATTLE_ENTER_ACK { MapUniq = 1, QuestPackageKind = 3, QuestGroupKind = 1, QuestKind = 1, BuildCnt = buildings.Length }, buildings));
	}

	/// <summary>The strategy panel's free battle, with the three generals it asks for at the table: the room list.</summary>
	static PVP_FreeRoomListDlg FreeRoomList(GameHarness.GameServer server)
	{
		Button(Strategy(server), "FreeBattle").SendMessage("OnClick");
		PVP_FreeRoomListDlg list = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
		Assert.NotNull(list);
		Assert.Equal(1, server.Expect(ePACKET_ID.GS_PVP_ROOMLIST_REQ).GetPacket<GS_PVP_ROOMLIST_REQ>().i32CurPage);
		return list;
	}

	/// <summary>
	/// The lobby's strategy table tapped: its panel, and the generals the server gives the player
	/// (1021, in his general table, and 1030, whom the table always holds).
	/// </summary>
	static LobbyStrategyDlg Strategy(GameHarness.GameServer server)
	{
		LobbyStrategyDlg strategy = OpenPanel<LobbyStrategyDlg>(LobbyObj.eStrObj.TableStrategy);
		server.Reply(() => false,
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 2 }, new UNIT_INFO { i32UnitKind = General, i32Cnt = 1, i32UnitLevel = 1 }, new UNIT_INFO { i32UnitKind = 1030, i32Cnt = 1, i32UnitLevel = 1 }),
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_USER_GENERAL_TABLE_GET_ACK, new GS_USER_GENERAL_TABLE_GET_ACK { i32Slot = new int[] { 0, General, General, General, 0, 0, 0 }, i32Type = new int[7] }));
		return strategy;
	}

	/// <summary>
	/// The server's reply that starts a battle, then frames until the new battle runs. The battle
	/// UI's event object is there when the battle is entered, and the battle scene's objects are
	/// made as its scene loads (the repository holds no scenes).
	/// </summary>
	internal static Simulator.Simulator Battle(GameHarness.GameServer server, params byte[][] packets)
	{
		BattleSceneObjects.Make();
		Simulator.Simulator earlier = SimBattleStage.simulator;
		server.Reply(300, () => SimBattleStage.simulator != earlier && SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame > 0, packets);
		Assert.NotSame(earlier, SimBattleStage.simulator);
		return SimBattleStage.simulator;
	}

	/// <summary>Makes a battle map's scene objects when its scene has loaded.</summary>
	public class BattleSceneObjects : MonoBehaviour
	{
		/// <summary>The battle scene's objects now, and on each battle map's scene load.</summary>
		internal static void Make()
		{
			if (UnityEngine.Object.FindObjectOfType<BattleSceneObjects>() == null)
			{
				GameObject maker = new GameObject("BattleSceneObjects");
				UnityEngine.Object.DontDestroyOnLoad(maker);
				maker.AddComponent<BattleSceneObjects>();
			}
			GameHarness.BattleScene();
		}

		void OnLevelWasLoaded(int level)
		{
			if (NrTSingleton<TableGroundInfo>.Instance.Get(SimBattleStage.battleRoom?.MapUnique ?? 1).SCENE_NAME != Application.loadedLevelName)
				return;
			GameObject camera = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Main Camera", typeof(GameObject)));
			camera.name = "Main Camera";
			camera.AddComponent<MainCameraController>();
			GameHarness.BattleScene();
		}
	}

	/// <summary>Thirty swordmen, the castle panel's attack and the server's target: the siege.</summary>
	static Simulator.Simulator Plunder(GameHarness.GameServer server)
	{
		Army(server, 30);
		Button(OpenCastle(), "Attack").SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ);
		return Battle(server, Target());
	}

	/// <summary>The server's plunder target: the defender (UID 2) with one bank; the player's rice after the search's cost.</summary>
	static byte[] Target()
	{
		GS_PLUNDER_TARGET_SEARCH_ACK ack = new GS_PLUNDER_TARGET_SEARCH_ACK { Result = (int)ePLUNDER_CONDITION.PLUNDER_CONDITION_SUCCESS, MapUniq = 1, RandSeed = 7, PlunderID = 55, DefenseUID = 2, ID = "defender".ToCharArray(), DefensePalaceLevel = 1, BuildCnt = 1, SearchOwnerCostSub_TotalRice = 4900 };
		return GameHarness.Packet(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_ACK, ack, new TARGET_BUILD_INFO { i64IDX = 100, i16Cell_X = 16, i16Cell_Y = 16, i32BuildKind = Bank, i32Level = 1 });
	}

	/// <summary>
	/// The player's three swordmen dropped beside (12, 12), as the game hands a drop to the
	/// simulator; frames run until the battle has ended and the game has sent the server something.
	/// </summary>
	internal static void SwordmenEndTheBattle(GameHarness.GameServer server, Simulator.Simulator sim)
	{
		for (int i = 0; i < 3; ++i)
			sim.EnqueSyncMessage(new SimMsgDrop(sim.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 12 + i, 12, false));
		GameHarness.RunFrames(6000, () => sim.isEndSim && server.Unread > 0);
	}

	/// <summary>
	/// The player's territory and army as the server sends them: the palace at level 1, and his
	/// swordmen (and archers, when he has some).
	/// </summary>
	internal static void Army(GameHarness.GameServer server, int swordmen, int archers = 0)
	{
		UNIT_INFO[] units = { new UNIT_INFO { i32UnitKind = Swordman, i32Cnt = swordmen, i32UnitLevel = 1 }, new UNIT_INFO { i32UnitKind = Archer, i32Cnt = archers, i32UnitLevel = 1 } };
		units = archers > 0 ? units : units.Take(1).ToArray();
		server.Reply(() => false,
			NkPacketFormat.MakePacket((int)ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 5000 }),
			GameHarness.Packet(ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { BuildCnt = 1 },
				new BUILD_INFO { i32BuildKind = GameDef.KIND_PALACE, i64IDX = 1, i16Cell_X = 10, i16Cell_Y = 10, i32Level = 1 }),
			GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = units.Length }, units));
	}

	/// <summary>The lobby's table object tapped (what its camera hands the lobby for a tap on it): its panel.</summary>
	static T OpenPanel<T>(LobbyObj.eStrObj obj) where T : UIForm
	{
		GameObject table = GameObject.Find(eString.Get(obj));
		Assert.NotNull(table);
		LobbyStage.lobby.SelectLobbyObject(table);
		GameHarness.RunFrames(120, () => UIFormManager.Instance.FindUIForm<T>(string.Empty)?.Visible == true);
		T panel = UIFormManager.Instance.FindUIForm<T>(string.Empty);
		Assert.NotNull(panel);
		return panel;
	}

	/// <summary>The lobby's castle table tapped (what its camera hands the lobby for a tap on it): the castle panel.</summary>
	static LobbyCastleDlg OpenCastle()
	{
		GameObject table = GameObject.Find(eString.Get(LobbyObj.eStrObj.TableCastle));
		Assert.NotNull(table);
		LobbyStage.lobby.SelectLobbyObject(table);
		GameHarness.RunFrames(120, () => UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(string.Empty)?.Visible == true);
		LobbyCastleDlg castle = UIFormManager.Instance.FindUIForm<LobbyCastleDlg>(string.Empty);
		Assert.NotNull(castle);
		return castle;
	}

	/// <summary>The dialog's button of that name (found anywhere under the dialog).</summary>
	internal static GameObject Button(UIForm dlg, string name)
	{
		return dlg.UIObject.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == name).gameObject;
	}
}
