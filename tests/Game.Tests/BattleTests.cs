using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using NavMeshPlus.Plugin;
using Simulator;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BattleTests
{
	const int Bank = 3;
	const int Swordman = 1004;

	[Fact]
	public void PlunderTargetReplyStartsTheBattleStageWithTheSimulatorJoinedToTheViewers()
	{
		GS_PLUNDER_TARGET_SEARCH_ACK ack = SetUpSiege(out byte[][] packets);

		// Sent over the game connection; the frame's network update hands each to its handler, and
		// the stage system moves to the battle stage the reply reserves.
		GameHarness.Serve(150, () => SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame > 0, packets);

		Assert.Equal(Teldetec.Framework.Stage.Scene.Type.SIMBATTLE, Teldetec.Framework.Stage.Scene.CurScene);
		Simulator.Simulator sim = SimBattleStage.simulator;
		Assert.NotNull(sim);
		SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Same(sim.battleRoom, room);
		Assert.Equal(SimBattleRoom.eType.SIEGE, room.Type);
		Assert.True(sim.curSimFrame > 0);
		Assert.IsType<BattleViewer>(room.simBattleViewer);

		// The defender of the reply is in the room, and its bank has a viewer of the game with
		// its object in the scene.
		Assert.NotNull(room.GetDefensePlayer());
		BattleUnit bank = Assert.Single(room.GetUserUnitList(ack.DefenseUID), u => u.Kind == Bank);
		BattleUnitViewer viewer = Assert.IsType<BattleUnitViewer>(bank.simViewer);
		Assert.NotNull(viewer.get_obj());
		Assert.NotNull(viewer.get_obj().baseGO);
	}

	[Fact]
	public void SwordmenTheAttackerDropsEndTheSiegeWhichSendsItsResultAndOpensTheResultDialog()
	{
		SetUpSiege(out byte[][] packets);
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
			using TcpClient server = listener.AcceptTcpClient();
			NetworkStream stream = server.GetStream();
			foreach (byte[] packet in packets)
				stream.Write(packet, 0, packet.Length);
			GameHarness.RunFrames(150, () => SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame > 0);
			Simulator.Simulator sim = SimBattleStage.simulator;
			SimBattleRoom room = sim.battleRoom;

			// The player drops his three swordmen beside the bank: a drop as the game hands it to
			// the simulator (the repository has no tap handler that sends one).
			for (int i = 0; i < 3; ++i)
				sim.EnqueSyncMessage(new SimMsgDrop(sim.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 12 + i, 12, false));

			// They destroy the bank and the battle ends; the stage sends the end frame, then the
			// plunder result.
			List<byte> received = new List<byte>();
			GameHarness.RunFrames(6000, () => Request(stream, received, ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ) != null);
			Assert.True(GameDef.IsTargetDead(room.GetUserUnitList(2).Single(u => u.Kind == Bank)));
			Assert.True(room.IsEndGame);
			Assert.True(sim.isEndSim);
			GS_BATTLE_ENDSIM_REQ end = new NkDeserializePacket(Request(stream, received, ePACKET_ID.GS_BATTLE_ENDSIM_REQ), NkPacketFormat.HEADER_SIZE).GetPacket<GS_BATTLE_ENDSIM_REQ>();
			Assert.True(end.SimFrame > 0);
			byte[] sent = Request(stream, received, ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ);
			Assert.NotNull(sent);
			GS_PLUNDER_RESULT_SET_REQ result = new NkDeserializePacket(sent, NkPacketFormat.HEADER_SIZE).GetPacket<GS_PLUNDER_RESULT_SET_REQ>();
			Assert.Equal(room.GetBreakPercent(), result.DestroyPercent);
			Assert.Equal(100, result.DestroyPercent);
			Assert.Equal(1, result.IsWinner);

			// The server's answer opens the result dialog, which shows the destroyed share.
			byte[] answer = NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PLUNDER_RESULT_SET_ACK, new GS_PLUNDER_RESULT_SET_ACK { DestroyPercent = result.DestroyPercent, AddRice = result.AddRice });
			stream.Write(answer, 0, answer.Length);
			GameHarness.RunFrames(60, () => UIFormManager.Instance.FindUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME) != null);
			BattleResultDlg dlg = UIFormManager.Instance.FindUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME);
			Assert.NotNull(dlg);
			Assert.Equal("100", dlg.UIObject.transform.Find("CenterAnchor/Info/DestroyRate/Label_Destroy").GetComponent<UILabel>().text);
		}
		finally
		{
			BaseNet_Game.GetInstance().Quit();
			listener.Stop();
		}
	}

	[Fact]
	public void PvpBattleInfoStartsALockstepBattleThatRunsOnlyAsFarAsTheServersKeyFramesAllowAndAnswersEach()
	{
		SetUpSiege(out _);
		Assert.True(ValtaNix.NDataGenericLoader.Load(GameHarness.Ndt("pvpmapinfo.txt"), NrTSingleton<TablePvpMapInfo>.Instance, () => new NrPvpMapInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(GameHarness.Ndt("battle_constant.txt"), NrTSingleton<TableBattleConstant>.Instance, () => new NrBattleConstant()));
		// The player as the login's reply sets him.
		NrTSingleton<CUser>.Instance.Set(new GS_LOGIN_ACK { UserID = 77, MasterLevel = 1, NickName = "player".ToCharArray() });
		// The server's battle start: the player and one rival on map 1, no reinforcements, the high
		// latency (150 ms a sync: a key frame every 3 simulator frames).
		GS_PVP_USERS_BATTLEINFO_NFY start = BattleJobsTests.Match(1, 77, 78);
		try
		{
			using GameHarness.GameServer server = new GameHarness.GameServer();
			server.Reply(() => SimBattleStage.simulator != null, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, start));
			Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_STANDBY_REQ).GetPacket<GS_PVP_STANDBY_REQ>().i32RoomID);
			// The battle scene's latency overlay, which the frame handler feeds, and the quest
			// dialog's event object; the repository holds no scenes, so they are made once the
			// scene has loaded.
			new GameObject("LatencyCounter").AddComponent<LatencyCounter>();
			UnityEngine.Object.Instantiate(Resources.Load("UIEventQuest", typeof(GameObject))).name = "UIEventQuest";
			Simulator.Simulator sim = SimBattleStage.simulator;
			Assert.Equal(SimBattleRoom.eType.PVP_RANKING, sim.battleRoom.Type);

			// Loaded and ready, it does not start before the server's first key frame.
			GameHarness.RunFrames(60, () => false);
			Assert.False(sim.isStartedSim);

			// Each key frame of the server lets it run one key-frame span further, and no more;
			// the client answers each with the frame it has reached.
			foreach (int key in new int[] { 0, 3, 6 })
			{
				server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i32SrvFrame = key, i64UIDs = new long[] { 77, 78, 0, 0 } }));
				CLIENT_GS_FRAME_SYNC_NFY answer = server.Expect(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY).GetPacket<CLIENT_GS_FRAME_SYNC_NFY>();
				Assert.Equal(key, answer.i32SrvFrame);
				Assert.Equal(9, answer.i32RoomID);
				GameHarness.RunFrames(60, () => false);
				Assert.Equal(key + 3, sim.curSimFrame);
			}

			// The player gives up: the battle HUD's menu, its end button, the confirm box's yes. The
			// request goes to the server, which puts the drop-out in its next key frame as an event.
			Button(UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11"), "Button_Menu").SendMessage("OnClick");
			Button(UIFormManager.Instance.FindUIForm<PvPMenuPopUpDlg>("AttackMain_PVP_MenuPopup"), "Button_EndBattle").SendMessage("OnClick");
			UIFormManager.Instance.FindUIForm<SpecialMsgBoxDlg>("SpecialPanel").UIObject.transform.Find("Button_Type2/Button_Yes").gameObject.SendMessage("OnClick");
			Assert.Equal(9, server.Expect(ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ).GetPacket<GS_PVP_PLUNDER_DROPOUT_REQ>().i32RoomID);
			Assert.True(IsRTS());
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = 1, i32SrvFrame = 9, i64UIDs = new long[] { 77, 78, 0, 0 } },
				new SYNC_HEADER_INFO { i32HeaderID = (int)ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_NFY }, new GS_PVP_PLUNDER_DROPOUT_NFY { UID = 77, i32FrameSync = 12 }));
			Assert.False(IsRTS());
			Assert.Equal(12, sim.curSimFrame);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void ConquestStartThenATargetsBattleSendsItsResultAndTheDestructionGivesTheRewardTier()
	{
		SetUpSiege(out byte[][] packets);
		Assert.True(ValtaNix.NDataGenericLoader.Load(GameHarness.Ndt("conquestinfo.txt"), NrTSingleton<TableConquestInfo>.Instance, () => new NrConquestInfo()));
		using GameHarness.GameServer server = new GameHarness.GameServer();
		server.Reply(() => false, packets.Take(4).ToArray());

		// The castle panel's and the attack dialog's conquest buttons call this; both panels need
		// the lobby (its tutorial's scene objects, the quest line), which is not here.
		NrTSingleton<ConquestWorker>.Instance.onclick_conquest_start();
		Assert.Equal(0, server.Expect(ePACKET_ID.GS_CONQUEST_START_REQ).GetPacket<GS_CONQUEST_START_REQ>().useCash);

		// The lobby scene's event objects, which the make-unit panel the reply's cash refreshes
		// binds to (the repository holds no scenes).
		foreach (string name in new string[] { "UIEventUnitInfo", "UIEventCash" })
			UnityEngine.Object.Instantiate(Resources.Load(name, typeof(GameObject))).name = name;
		// The server's seven targets (UIDs 2..8) start it and open the conquest map.
		GS_CONQUEST_START_ACK start = new GS_CONQUEST_START_ACK { state = (int)GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_INPROGESS, step = 1, finishTime = PublicMethod.GetServerCurTime() + 3600 };
		for (int i = 0; i < 7; ++i)
			start.conquest_target_info[i] = new CONQUEST_TARGET_INFO { order = i + 1, userID = 2 + i };
		server.Reply(() => UIFormManager.Instance.FindUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME) != null, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_CONQUEST_START_ACK, start));
		Assert.True(NrTSingleton<ConquestWorker>.Instance.isConquestInProess());

		// He taps the first target on the map; the server's target reply starts the battle stage.
		Button(UIFormManager.Instance.FindUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME), "MapPiece").SendMessage("OnClick");
		Assert.Equal(2, server.Expect(ePACKET_ID.GS_CONQUEST_TARGET_SEARCH_REQ).GetPacket<GS_CONQUEST_TARGET_SEARCH_REQ>().TargetUID);
		GS_CONQUEST_TARGET_SEARCH_ACK ack = new GS_CONQUEST_TARGET_SEARCH_ACK { DefenseUID = 2, MapUniq = 1, RandSeed = 7, DefensePalaceLevel = 1, BuildCnt = 1 };
		Simulator.Simulator earlier = SimBattleStage.simulator;
		server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_CONQUEST_TARGET_SEARCH_ACK, ack,
			new TARGET_BUILD_INFO { i64IDX = 100, i16Cell_X = 16, i16Cell_Y = 16, i32BuildKind = Bank, i32Level = 1 }));
		GameHarness.RunFrames(150, () => SimBattleStage.simulator != earlier && SimBattleStage.simulator.curSimFrame > 0);
		Assert.Equal("conquest", GlobalFunc.battle_mode);
		Simulator.Simulator sim = SimBattleStage.simulator;
		Assert.NotSame(earlier, sim);
		Assert.Single(sim.battleRoom.GetUserUnitList(2), u => u.Kind == Bank);

		// The player drops his swordmen (a battle without a drop sends no result); they destroy
		// the bank, and the battle's end sends the conquest result with the room's destruction.
		BattleJobsTests.SwordmenEndTheBattle(server, sim);
		GS_CONQUEST_RESULT_SET_REQ result = server.Expect(ePACKET_ID.GS_CONQUEST_RESULT_SET_REQ).GetPacket<GS_CONQUEST_RESULT_SET_REQ>();
		Assert.True(sim.battleRoom.IsEndGame);
		Assert.Equal(sim.battleRoom.GetBreakPercent(), result.DestroyPercent);
		Assert.Equal(100, result.DestroyPercent);
		Assert.Equal(1, result.IsWinner);

		// The server's answer records the target destroyed whole; 100 of 700 is the lowest tier.
		server.Reply(() => NrTSingleton<ConquestWorker>.Instance.GetCompleteCount() == 1, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_CONQUEST_RESULT_SET_ACK,
			new GS_CONQUEST_RESULT_SET_ACK { DestroyPercent = 100, i32DestroyPercent_Cur = 100, i64DefenserUID = 2, TotalRice = 5000 }));
		Assert.Equal("rank_c", NrTSingleton<ConquestWorker>.Instance.GetReward().RANK_SPRITE_NAME);
	}

	/// <summary>Whether the battle viewer runs the RTS controls (the game's internal viewer).</summary>
	static bool IsRTS()
	{
		return (bool)typeof(SimBattleStage).Assembly.GetType("BattleRoomViewer").GetField("IsRTS").GetValue(null);
	}

	/// <summary>The dialog's button of that name (found anywhere under the dialog).</summary>
	static GameObject Button(UIForm dlg, string name)
	{
		return dlg.UIObject.GetComponentsInChildren<UIButtonEx>(true).First(b => b.name == name).gameObject;
	}

	/// <summary>
	/// The first request of the id the game has sent so far (the whole packet), read on the
	/// listener's side into received; null when none has come.
	/// </summary>
	static byte[] Request(NetworkStream stream, List<byte> received, ePACKET_ID id)
	{
		byte[] chunk = new byte[4096];
		while (stream.DataAvailable)
			received.AddRange(chunk.Take(stream.Read(chunk, 0, chunk.Length)));
		byte[] all = received.ToArray();
		for (int at = 0; at + NkPacketFormat.HEADER_SIZE <= all.Length && NkPacketFormat.ReadHeader(all, at, out int size, out int packetID) && at + size <= all.Length; at += size)
		{
			if (packetID == (int)id)
				return all[at..(at + size)];
		}
		return null;
	}

	/// <summary>
	/// The tables a siege reads, the game started, the map's grid and the battle UI's scene
	/// object; then the packets the server sends for a siege: the player's territory and army,
	/// and the plunder target reply with one bank and two swordmen of the defender.
	/// </summary>
	static GS_PLUNDER_TARGET_SEARCH_ACK SetUpSiege(out byte[][] packets)
	{
		string ndt = Path.Combine(GameHarness.DataRoot(), "Persistent", "ndt");
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "unitinfo.txt"), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo()));
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "buildinginfo.txt"), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "siegeupgradeinfo.txt"), NrTSingleton<TableSiegeUpgradeInfo>.Instance, () => new NrSiegeUpgradeInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "pvpfarm.txt"), NrTSingleton<TablePVPFarm>.Instance, () => new NrTablePVPFarm()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "camp.txt"), NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "battlepriority.txt"), NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "searchcost.txt"), NrTSingleton<TableSearchCostInfo>.Instance, () => new NrSearchCostInfo()));
		GameHarness.StartGame();
		GameHarness.BattleScene();

		// The player's territory and army as the server sends them at login, then the reply and
		// the records that follow it in the stream: one bank and two swordmen of the defender.
		GS_PLUNDER_TARGET_SEARCH_ACK ack = new GS_PLUNDER_TARGET_SEARCH_ACK();
		ack.Result = (int)ePLUNDER_CONDITION.PLUNDER_CONDITION_SUCCESS;
		ack.MapUniq = 1;
		ack.RandSeed = 7;
		ack.PlunderID = 55;
		ack.DefenseUID = 2;
		ack.ID = "defender".ToCharArray();
		ack.DefensePalaceLevel = 1;
		ack.BuildCnt = 1;
		ack.UnitCnt = 1;
		ack.SearchOwnerCostSub_TotalRice = 4200;
		byte[] packet = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_ACK, ack,
			new TARGET_BUILD_INFO { i64IDX = 100, i16Cell_X = 16, i16Cell_Y = 16, i32BuildKind = Bank, i32Level = 1 },
			new TARGET_UNIT_INFO { i32UnitKind = Swordman, i32Cnt = 2, i16Level = 1 });
		byte[] territory = NkPacketFormat.MakePacket((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 5000 });
		// The player's army, the attack force of the siege: three swordmen.
		byte[] army = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 },
			new UNIT_INFO { i32UnitKind = Swordman, i32Cnt = 3, i32UnitLevel = 1 });
		// Its palace, whose level gives the drop limit of the attack.
		byte[] autoMake = NkPacketFormat.MakePacket((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_NFY, new GS_AUTO_MAKE_UNIT_INFO_NFY());
		byte[] palace = GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { BuildCnt = 1 },
			new BUILD_INFO { i32BuildKind = GameDef.KIND_PALACE, i64IDX = 1, i16Cell_X = 10, i16Cell_Y = 10, i32Level = 1 });
		packets = new byte[][] { territory, autoMake, palace, army, packet };
		return ack;
	}
}
