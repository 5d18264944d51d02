using System;
using System.Collections.Generic;
using System.Linq;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PvpCommandTests
{
	const int Palace = 15;
	const int Barrack = 10;
	const int Archer = 1005;
	const int General = 1021;

	[Fact]
	public void TheBarracksArcherTappedOnItsPanelIsMadeWhenTheServersKeyFrameOrdersIt()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			Ranked ranked = new Ranked(server);
			BattleUnit barrack = ranked.Player.GetUnitList().Single(u => u.Kind == Barrack);

			// The make grid's cells send their press and release to the battle's make-unit events,
			// as the prefab wires them; a tap on his barrack shows its units there.
			Transform archer = Ranked.MakeCell(barrack, Archer);
			GameHarness.Press(archer);
			GS_PVP_UNIT_CREATE_REQ create = server.Expect(ePACKET_ID.GS_PVP_UNIT_CREATE_REQ).GetPacket<GS_PVP_UNIT_CREATE_REQ>();
			Assert.Equal((0, (long)barrack.ID, Archer, 1), ((int)create.Type, create.i64BuildID, create.i32Value, create.i32UnitCnt));
			Assert.Empty(barrack.GetWaitList());

			// The server orders it in its next key frame: the barrack queues it, takes its cost
			// and makes it beside itself.
			int gold = ranked.Player.GetAmount();
			ranked.KeyFrame(new GS_PVP_UNIT_CREATE_NFY { Type = 0, i64BuildID = barrack.ID, i32UnitKind = Archer, i32UnitCnt = 1, i64HostID = -1 });
			ranked.KeyFramesUntil(() => barrack.GetWaitList().Count > 0 || ranked.Player.GetUnitList().Any(u => u.Kind == Archer));
			Assert.Equal(Archer, Assert.Single(barrack.GetWaitList()).UnitKind);
			Assert.Equal(gold - 50, ranked.Player.GetAmount());
			ranked.KeyFramesUntil(() => ranked.Player.GetUnitList().Any(u => u.Kind == Archer));
			BattleUnit made = ranked.Player.GetUnitList().Single(u => u.Kind == Archer);
			Assert.True(Vector2.Distance(new Vector2((float)made.Pos.x, (float)made.Pos.z), new Vector2((float)barrack.CenterPos.x, (float)barrack.CenterPos.z)) < 4f);
			Assert.Empty(barrack.GetWaitList());
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void ABarrackDraggedFromTheBuildListToTheMapIsBuiltWhereTheServersKeyFramePutsIt()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			Ranked ranked = new Ranked(server);

			// With nothing selected the build list offers the barrack; he presses it and drags it
			// out of the list onto the map, where he lets it go.
			ranked.BuildCell(Barrack).gameObject.SendMessage("OnClick");
			Ranked.Drag(new Vector3(8.5f, 0f, 12.5f), new Vector3(12.5f, 0f, 11.5f), new Vector3(16.5f, 0f, 10.5f));
			GS_PVP_BUILD_REQ build = server.Expect(ePACKET_ID.GS_PVP_BUILD_REQ).GetPacket<GS_PVP_BUILD_REQ>();
			Assert.Equal((Barrack, 15, 9), (build.i32BuildKind, (int)build.i16PosX, (int)build.i16PosY));
			Assert.Single(ranked.Player.GetBuildingList(Barrack));

			// The server puts it there in its next key frame: it goes up, paid for, and counts as
			// his barrack once its build time has passed.
			long me = NrTSingleton<CUser>.Instance.UID;
			int gold = ranked.Player.GetAmount();
			ranked.KeyFrame(new GS_PVP_BUILD_NFY { i32BuildKind = Barrack, i64OwnerUID = me, i16PosX = 15, i16PosY = 9 });
			Func<BattleUnit> built = () => ranked.Sim.battleRoom.GetUserUnitList(me).SingleOrDefault(u => u.Kind == Barrack && u.Pos.x == 15 && u.Pos.z == 9);
			ranked.KeyFramesUntil(() => built() != null);
			Assert.True(built().IsBuild);
			Assert.Equal(gold - 100, ranked.Player.GetAmount());
			ranked.KeyFramesUntil(() => !built().IsBuild);
			Assert.Equal(2, ranked.Player.GetBuildingList(Barrack).Count);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void TheGeneralMadeFromHisPalacesCellAndDraggedFromHisSideButtonGoesWhereTheServersKeyFrameSendsHim()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			// A tap on his palace shows his general in its make grid; his cell asks the server,
			// whose key frame has the palace make him.
			Ranked ranked = new Ranked(server);
			BattleUnit palace = ranked.Player.GetUnitList().Single(u => u.Kind == Palace);
			Transform cell = Ranked.MakeCell(palace, General);
			GameHarness.Press(cell);
			GS_PVP_UNIT_CREATE_REQ create = server.Expect(ePACKET_ID.GS_PVP_UNIT_CREATE_REQ).GetPacket<GS_PVP_UNIT_CREATE_REQ>();
			Assert.Equal(((long)palace.ID, General, 1), (create.i64BuildID, create.i32Value, create.i32UnitCnt));
			ranked.KeyFrame(new GS_PVP_UNIT_CREATE_NFY { Type = create.Type, i64BuildID = palace.ID, i32UnitKind = General, i32UnitCnt = 1, i64HostID = -1 });
			ranked.KeyFramesUntil(() => ranked.Player.GetGeneral(General) != null);
			BattleUnit general = ranked.Player.GetGeneral(General);

			// His button in the side list, then a drag on the map to where he is to go.
			AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
			Transform side = hud.UIObject.GetComponentsInChildren<UIGrid>(true).Single(g => g.name == "Grid_PvpGeneral").transform;
			side.Cast<Transform>().Single(c => c.gameObject.activeSelf && c.GetComponent<UIButtonEx>().data is int kind && kind == General).gameObject.SendMessage("OnClick");
			Ranked.Drag(new Vector3(9.5f, 0f, 12.5f), new Vector3(12.5f, 0f, 13.5f), new Vector3(14.5f, 0f, 14.5f));
			GS_PVP_GENERAL_TARGETING_REQ target = server.Expect(ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ).GetPacket<GS_PVP_GENERAL_TARGETING_REQ>();
			Assert.Equal((9, (int)general.ID, -10000), (target.i32RoomID, target.i32UnitID, target.i32SelUnitID));
			Assert.Equal(14.5f, target.x, 1);
			Assert.Equal(14.5f, target.y, 1);
			// Both sides' simulations take the place as sent, rounded as the rival's is.
			Assert.Equal((SyncData.Round3(target.x), SyncData.Round3(target.y)), (target.x, target.y));

			// The server's key frame gives the order: he walks there.
			ranked.KeyFrame(new GS_PVP_GENERAL_TARGETING_NFY { i32UnitID = general.ID, i32SelUnitID = -10000, x = target.x, y = target.y });
			ranked.KeyFramesUntil(() => Vector2.Distance(new Vector2((float)general.Pos.x, (float)general.Pos.z), new Vector2(14.5f, 14.5f)) < 1.5f);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void ATapSelectsOnlyThePlayersOwnBuildingAndABuildingLetGoWhereItDoesNotFitIsNotAskedFor()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			Ranked ranked = new Ranked(server);
			long me = NrTSingleton<CUser>.Instance.UID;
			TSelectBuildingManager select = NrTSingleton<TSelectBuildingManager>.Instance;

			// The rival's palace selects nothing; his barrack is selected, and bare ground lets it
			// go, the build list shown again.
			Ranked.Tap(ranked.Sim.battleRoom.GetUserUnitList(me + 1).Single(u => u.Kind == Palace).CenterPos);
			Assert.Null(select.SelectObj);
			Ranked.Tap(ranked.Player.GetUnitList().Single(u => u.Kind == Barrack).CenterPos);
			Assert.NotNull(select.SelectObj);
			Ranked.Tap(new UnityEngine.Vector3d(16.5, 0, 6.5));
			Assert.Null(select.SelectObj);
			Assert.True(ranked.BuildCell(Barrack).gameObject.activeInHierarchy);

			// A barrack let go on his own palace is not asked for, and the dragged one goes; the
			// list's next drag, to free ground, is.
			BattleUnit palace = ranked.Player.GetUnitList().Single(u => u.Kind == Palace);
			ranked.BuildCell(Barrack).gameObject.SendMessage("OnClick");
			Ranked.Drag(new Vector3(8.5f, 0f, 12.5f), new Vector3((float)palace.CenterPos.x, 0f, (float)palace.CenterPos.z));
			GameHarness.RunFrames(10, () => false);
			Assert.Equal(0, server.Unread);
			Assert.Null(select.SelectObj);
			ranked.BuildCell(Barrack).gameObject.SendMessage("OnClick");
			Ranked.Drag(new Vector3(8.5f, 0f, 12.5f), new Vector3(16.5f, 0f, 10.5f));
			Assert.Equal(Barrack, server.Expect(ePACKET_ID.GS_PVP_BUILD_REQ).GetPacket<GS_PVP_BUILD_REQ>().i32BuildKind);
		}
		finally
		{
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void AResearchForAllHisBarracksOrderedTwiceIsDoneOnceAndTheSecondOrderIsGivenBack()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			// A research of the barrack for all his barracks (a row of the tests' own; the shipped
			// table has none): 400 gold, two seconds.
			Tech("[Table]\n3001\t3001\tMELEE_HP\t1\t\t0\t\t0\t\t0\t1\t10\tBARRACK\tBARRACK\t10\t0\t0\t0\t0\t1\t400\t2\tdefault\tNONE\tSTATUS_HP\t-4/10\tNONE\t0\tNONE\t0\tNONE\t0\n");
			Ranked ranked = new Ranked(server);
			BattleUnit barrack = ranked.Player.GetUnitList().Single(u => u.Kind == Barrack);

			// He taps its cell twice before the server's key frame, which orders both: each is paid
			// as it is queued, which leaves him less than its price.
			Transform cell = Ranked.MakeCell(barrack, 3001);
			GameHarness.Press(cell);
			GameHarness.Press(cell);
			for (int i = 0; i < 2; ++i)
				Assert.Equal(3001, server.Expect(ePACKET_ID.GS_PVP_UNIT_CREATE_REQ).GetPacket<GS_PVP_UNIT_CREATE_REQ>().i32Value);
			ranked.KeyFrame(new GS_PVP_UNIT_CREATE_NFY { Type = 0, i64BuildID = barrack.ID, i32UnitKind = 3001, i32UnitCnt = 1, i64HostID = -1 },
				new GS_PVP_UNIT_CREATE_NFY { Type = 0, i64BuildID = barrack.ID, i32UnitKind = 3001, i32UnitCnt = 1, i64HostID = -1 });
			ranked.KeyFramesUntil(() => barrack.GetWaitList().Count == 2);
			int gold = ranked.Player.GetAmount();

			// The first is done; the second, the research already done, is refused, leaves the
			// queue and gives its price back.
			ranked.KeyFramesUntil(() => ranked.Player.isComplete_Upgrade(3001) && barrack.GetWaitList().Count == 0);
			Assert.True(ranked.Player.GetAmount() >= gold + 400);
		}
		finally
		{
			Tech(System.IO.File.ReadAllText(GameHarness.Ndt("pvptech.txt")));
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	[Fact]
	public void EachGeneralOfTheBattleFollowsWithHisOwnUnitsAtHisOwnRates()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		try
		{
			// Two generals of the battle's table (rows of the tests' own): 1030 leads swordmen, and
			// his archers' share is none; 1021 leads archers, ten of a hundred.
			Generals("[Table]\n1030\t1004\t1\t50\n1021\t1005\t1\t100\n");
			new Ranked(server);

			// The battle's screen sets out each general's units and shares, as its distribution
			// panel shows them.
			object viewer = typeof(SimBattleStage).Assembly.GetType("BattleRoomViewer").GetProperty("viewer").GetValue(null);
			var units = (Dictionary<int, List<int>>)viewer.GetType().GetProperty("AllGeneralFollowUnit").GetValue(viewer);
			var rates = (Dictionary<int, Dictionary<int, double>>)viewer.GetType().GetProperty("AllGeneral_FollowUnitRate").GetValue(viewer);
			Assert.Equal(new[] { 1004 }, units[1030]);
			Assert.Equal(new[] { Archer }, units[General]);
			Assert.Equal(0.0, rates[1030][Archer]);
			Assert.Equal(1000.0, rates[General][Archer]);
		}
		finally
		{
			Generals(System.IO.File.ReadAllText(GameHarness.Ndt("pvpgeneral.txt")));
			GameDef.SetSimulatorFPS(250, 5);
		}
	}

	/// <summary>The generals' unit table of the ranked battle, from the text given.</summary>
	static void Generals(string text)
	{
		NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.RTS);
		Assert.True(ValtaNix.NDataGenericLoader.LoadResources(text, NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance, () => new BaseTable.NrPvpGeneralUnitInfo()));
	}

	/// <summary>The research table of the ranked battle, from the text given.</summary>
	static void Tech(string text)
	{
		NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType(GameDef.eBattleType.RTS);
		Assert.True(ValtaNix.NDataGenericLoader.LoadResources(text, NrTSingleton<BaseTable.TablePvpTech>.Instance, () => new BaseTable.NrPvpTech()));
	}

	/// <summary>
	/// The server's ranked match on map 1 against a rival, run to its first key frames: each side
	/// with the map's palace and barrack.
	/// </summary>
	internal class Ranked
	{
		readonly GameHarness.GameServer m_server;
		readonly long[] m_room;
		int m_key;
		internal readonly Simulator.Simulator Sim;
		internal readonly BattlePlayer Player;

		internal Ranked(GameHarness.GameServer server)
		{
			m_server = server;
			long me = NrTSingleton<CUser>.Instance.UID;
			m_room = new long[] { me, me + 1, 0, 0 };
			// He holds the general, whom the match puts in his general table.
			server.Reply(() => false, GameHarness.Packet(ePACKET_ID.GS_UNIT_INFO_NFY, new GS_UNIT_INFO_NFY { unitNum = 1 }, new UNIT_INFO { i32UnitKind = General, i32Cnt = 1, i32UnitLevel = 1 }));
			GS_PVP_USERS_BATTLEINFO_NFY match = BattleJobsTests.Match(1, me, me + 1);
			match.UserInfos[0].generalTable[0] = General;
			Sim = BattleJobsTests.Battle(server, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, match));
			server.Expect(ePACKET_ID.GS_PVP_STANDBY_REQ);
			KeyFrame();
			KeyFrame();
			Player = Sim.battleRoom.GetPlayer(me);
			// The battle scene's camera looks down on the map (its placeholder has no angle).
			MainCameraController.CamMain.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		}

		/// <summary>The server's next key frame with its events; the game answers it.</summary>
		internal void KeyFrame(params object[] events)
		{
			List<object> records = new List<object>();
			foreach (object e in events)
			{
				records.Add(new SYNC_HEADER_INFO { i32HeaderID = (int)Enum.Parse<ePACKET_ID>(e.GetType().Name) });
				records.Add(e);
			}
			foreach (object e in events)
				e.GetType().GetField("i32SrvFrame").SetValue(e, m_key);
			m_server.Reply(1, () => false, GameHarness.Packet(ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, new GS_CLIENT_PVP_FRAME_SYNC_NFY { i16EventCount = (short)events.Length, i32SrvFrame = m_key, i64UIDs = m_room }, records.ToArray()));
			m_server.Expect(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY);
			m_key += 3;
		}

		internal void KeyFramesUntil(Func<bool> done)
		{
			for (int i = 0; i < 200 && !done(); ++i)
				KeyFrame();
			Assert.True(done());
		}

		/// <summary>
		/// The cell of the building's make grid that makes the kind, once a tap on the building
		/// has shown its units.
		/// </summary>
		internal static Transform MakeCell(BattleUnit building, int kind)
		{
			AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
			Transform grid = hud.UIObject.GetComponentsInChildren<UIGrid>(true).Single(g => g.name == "MakeUnit_Barrack_Grid").transform;
			Tap(building.CenterPos);
			return grid.Cast<Transform>().First(c => c.gameObject.activeSelf && c.GetComponent<UIButtonEx>().data is int data && data == kind);
		}

		/// <summary>The cell of the build list, shown while nothing is selected, that builds the kind.</summary>
		internal Transform BuildCell(int kind)
		{
			AttackMainPvPDlg hud = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
			Transform grid = hud.UIObject.GetComponentsInChildren<UIGrid>(true).Single(g => g.name == "Build_Grid").transform;
			return grid.Cast<Transform>().Single(c => c.GetComponent<UIButtonEx>().data is BaseTable.NrPvpBuilding b && b.buildingkind == kind);
		}

		/// <summary>A finger on the map at each place a frame, then lifted.</summary>
		internal static void Drag(params Vector3[] places)
		{
			foreach (Vector3 place in places)
			{
				Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint(place);
				Input.SimulateTouch(new Vector2(screen.x, screen.y));
				GameHarness.RunFrames(1, () => false);
			}
			GameHarness.RunFrames(1, () => false);
		}

		/// <summary>A finger on the map at the place, for a frame.</summary>
		internal static void Tap(UnityEngine.Vector3d place)
		{
			Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint(new Vector3((float)place.x, 0f, (float)place.z));
			Input.SimulateTouch(new Vector2(screen.x, screen.y));
			GameHarness.RunFrames(2, () => false);
		}
	}
}
