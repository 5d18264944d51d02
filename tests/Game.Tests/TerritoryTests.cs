/*
 * Tests of the territory, run through the game's own UI and a scripted server. Two tests visit
 * another player's territory, one from a ranking row and one from the friend list. Each starts
 * from GameHarness.Lobby, taps buttons, expects the request each tap sends, and replies with
 * packets. It then runs frames until the scene and HUD show the answer. The remaining tests build
 * their objects directly, with no server. They cover the territory map's blocking, the ranking
 * battle advice timer, a unit sprite's eight-way facing, a grid agent's path around a wall, and
 * the camp unit deployer's order.
 */
using System.Collections.Generic;
using BaseTable;
using NavMeshPlus.Plugin;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests that share a collection one after another, which these need because they all
/// use the same singletons, such as UIFormManager and NrTSingleton instances.
/// </summary>
[Collection("Game")]
public class TerritoryTests
{
	[Fact]
	public void VisitFromARankingRowShowsTheOtherPlayersBuildingsInTheVisitStageUntilThePlayerReturns()
	{
		// Building kinds passed as i32BuildKind in the visit answer below.
		const int Bank = 3;
		const int Palace = 15;
		using GameHarness.GameServer server = GameHarness.Lobby();

		// From the lobby, the player opens the ranking, its whole-ranking tab, and the server sends a page with
		// one player; the player taps that row's visit button.
		RankingDlg ranking = UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		// SendMessage("OnClick") taps the whole-ranking tab, which sends the ranking request
		// expected next.
		ranking.transform.Find("CheckBox/Checkbox_TopRanking").gameObject.SendMessage("OnClick");
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_REQ);
		Transform row = ranking.transform.Find("DragPanel_TopRank/TopGrid/Ranking_List_All_New01");
		// Both packets go out, then frames run until the first row is active; the row's data comes
		// from the GS_RANKING_ACK user entry.
		server.Reply(() => row.gameObject.activeSelf,
			NkPacketFormat.MakePacket((int)PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_INFO_ACK, new GS_RANKING_INFO_ACK { myrank = 12, num = 1 }),
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_ACK, new GS_RANKING_ACK { page = 1, num = 1 },
				new RANKING_USER_INFO { i64UID = 71, i32Rank = 1, szNickName = "Hwarang".ToCharArray(), i32RankingGroup = 1, i32Score = 980 }));
		row.Find("OtherInfo/Button_Visit").gameObject.SendMessage("OnClick");
		// The visit request must name the tapped row's player, i64UID 71.
		Assert.Equal(71, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ).GetPacket<GS_TERRITORY_VISIT_REQ>().visitUserID);

		// The server answers with that player's territory: his palace and a bank.
		System.Func<MainDlg> hud = () => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		// The reply waits until the territory scene's objects exist, the bank stands at cell (40,
		// 24) and the HUD is visible.
		server.Reply(() => TerritoryJobsTests.TerritorySceneObjects() && TerritoryJobsTests.BuildingAt(40, 24) && hud() != null && hud().Visible,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_ACK, new GS_TERRITORY_VISIT_ACK { MapUniq = 1, OwnerUID = 71, NickName = "Hwarang".ToCharArray(), BuildCnt = 2 },
				new BUILD_INFO { i32BuildKind = Palace, i64IDX = 200, i16Cell_X = 30, i16Cell_Y = 30, i32Level = 1 },
				new BUILD_INFO { i32BuildKind = Bank, i64IDX = 201, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 }));
		// Up to 150 further frames while the same condition is checked again.
		GameHarness.RunFrames(150, () => TerritoryJobsTests.BuildingAt(40, 24) && hud() != null && hud().Visible);

		// The scene is the visit stage, not the player's own territory.
		Assert.Equal(Scene.Type.VISIT_TERRITORY, Scene.CurScene);
		Assert.True(NrTSingleton<CUser>.Instance.IsVisit);
		Assert.True(TerritoryJobsTests.BuildingAt(30, 30));
		Assert.True(TerritoryJobsTests.BuildingAt(40, 24));
		// The HUD switches to its visitor layout, whose name label shows the owner's nickname from
		// the visit answer.
		Assert.True(hud().UIObject.transform.Find("07.BottomRight_VisitOther").gameObject.activeSelf);
		Assert.Equal("Hwarang", hud().UIObject.transform.Find("05.TopLeft_VisitOther/OtherName/Label_Name").GetComponent<UILabel>().text);

		// The return button leaves the visit for the player's own territory.
		hud().UIObject.transform.Find("07.BottomRight_VisitOther/Button_Return").gameObject.SendMessage("OnClick");
		// Frames run, up to 60, until the user's visit flag clears.
		GameHarness.RunFrames(60, () => !NrTSingleton<CUser>.Instance.IsVisit);
		Assert.False(NrTSingleton<CUser>.Instance.IsVisit);
	}

	[Fact]
	public void VisitFromTheLobbysFriendListReturnsToThePlayersOwnTerritory()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// The lobby's friend list from the server, a friend's row and its visit button.
		LobbyMenuTests.PressLobbyButton("Button_Friend");
		FriendDlg friends = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
		LobbyMenuTests.Click(LobbyMenuTests.Button<UIToggle>(friends, "Tab/Grid/FriendList"));
		server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_LIST_GET_REQ);
		// The reply runs until the friend manager holds the friend with UID 75, so the list row
		// exists before it is tapped.
		server.Reply(() => MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Exists(f => f.i64FriendUID == 75),
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_LIST_GET_ACK, new GS_FRIEND_LIST_GET_ACK { i32Cnt = 1, i32Type = 1 },
				new FRIEND_INFO { i64FriendUID = 75, szNickName = "Goguryeo".ToCharArray(), i32Grade = 2, i8Application = 1, i32PVPGrade = 1 }));
		// The row's more-info button opens the info panel whose visit button sends the request.
		LobbyMenuTests.Click(LobbyMenuTests.Button<UIButtonEx>(friends, "FriendListContent/FriendListDragPanel/Grid_FriendList/FriendList_0/Btn_MoreInfo/Btn_MoreInfo"));
		LobbyMenuTests.Click(LobbyMenuTests.Button<UIButtonEx>(friends, "FriendInfoPanel/Button_Visit"));
		Assert.Equal(75, server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ).GetPacket<GS_TERRITORY_VISIT_REQ>().visitUserID);

		// The friend's territory, then its return button: the player's own territory, which the
		// login's object list gave, loads with his palace.
		System.Func<MainDlg> hud = () => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		server.Reply(150, () => TerritoryJobsTests.TerritorySceneObjects() && Scene.CurScene == Scene.Type.VISIT_TERRITORY && hud() != null && hud().Visible,
			GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_ACK, new GS_TERRITORY_VISIT_ACK { MapUniq = 1, OwnerUID = 75, NickName = "Goguryeo".ToCharArray(), BuildCnt = 1 },
				new BUILD_INFO { i32BuildKind = 15, i64IDX = 200, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 }));
		hud().UIObject.transform.Find("07.BottomRight_VisitOther/Button_Return").gameObject.SendMessage("OnClick");
		// Up to 300 frames for the own territory to load and show the palace at (30, 30).
		GameHarness.RunFrames(300, () => TerritoryJobsTests.TerritorySceneObjects() && Scene.CurScene == Scene.Type.TERRITORY && TerritoryJobsTests.BuildingAt(30, 30));
		Assert.Equal(Scene.Type.TERRITORY, Scene.CurScene);
		Assert.True(TerritoryJobsTests.BuildingAt(30, 30));
		// The friend's building at (40, 24) is gone, so the visited map did not carry over.
		Assert.False(TerritoryJobsTests.BuildingAt(40, 24));
	}

	[Fact]
	public void RemoveBlockUndoesTheBlockWithTheKindItWasMadeWith()
	{
		TerritoryMap map = NrTSingleton<TerritoryMap>.Instance;
		// The map is a shared singleton, so it is reset before blocks are counted.
		map.Initialize();

		// A building blocks its footprint and raises the ring around it; a rice object marks the
		// rice area instead. RemoveBlock is called without the kind and must undo either.
		map.AddBlock(map.GetCell(10, 10), 2, 2, 9);
		// The rice kind counts (45, 40), five cells away, as rice area, while its neighbour (39,
		// 39) gets no BlockCount.
		map.AddBlock(map.GetCell(40, 40), 1, 1, GameDef.KIND_PVP_RICE);
		Assert.True(map.GetCell(11, 11).Block);
		Assert.Equal(1, map.GetCell(9, 9).BlockCount);
		Assert.Equal(0, map.GetCell(9, 9).RiceAreaCnt);
		Assert.Equal(1, map.GetCell(45, 40).RiceAreaCnt);
		Assert.Equal(0, map.GetCell(39, 39).BlockCount);

		// Neither call passes a kind, yet every counter set above must return to zero.
		map.RemoveBlock(map.GetCell(10, 10), 2, 2);
		map.RemoveBlock(map.GetCell(40, 40), 1, 1);
		Assert.False(map.GetCell(11, 11).Block);
		Assert.Equal(0, map.GetCell(9, 9).BlockCount);
		Assert.Equal(0, map.GetCell(45, 40).RiceAreaCnt);
		Assert.False(map.GetCell(40, 40).Block);
	}

	[Fact]
	public void RankingBattleAdviceIsShownAtMostOnceAnInterval()
	{
		RankingBattleAdviceManager advice = RankingBattleAdviceManager.Instance;
		// Without this, the checks below would not show that starting a battle turns advice off.
		advice.SetWantAdvice(true);
		Assert.True(advice.GetWantAdvice());

		// The first check passes; 1000 + ADVICE_INTERVAL - 1 fails and 1000 + ADVICE_INTERVAL
		// passes, so the full interval must pass since the last shown advice.
		Assert.True(advice.CheckAdviceTime(1000f));
		Assert.False(advice.CheckAdviceTime(1000f + RankingBattleAdviceManager.ADVICE_INTERVAL - 1f));
		Assert.True(advice.CheckAdviceTime(1000f + RankingBattleAdviceManager.ADVICE_INTERVAL));

		// While the player starts a ranking battle, no advice is wanted.
		advice.IsStartRankingBattle = true;
		Assert.False(advice.GetWantAdvice());
		// Reset, since the manager is a shared instance.
		advice.IsStartRankingBattle = false;
	}

	[Fact]
	public void UnitSpriteFacesTheNearestOfEightWaysMirroringTheLeftSide()
	{
		UnityEngine.GameObject go = new UnityEngine.GameObject("unit");
		AnimationController ani = go.AddComponent<AnimationController>();

		// An angle of 100 degrees is nearest to 90, the third of eight 45-degree ways, index 2,
		// drawn unmirrored.
		ani.SetDirection(100f, 0);
		Assert.Equal(2, ani.Direction);
		Assert.True(go.transform.localScale.x > 0f);

		// Toward -x and +z: 315 degrees, the eighth way, drawn as the second one mirrored.
		ani.LookAt(new UnityEngine.Vector3(-1f, 0f, 1f), 0);
		Assert.Equal(7, ani.Direction);
		Assert.True(go.transform.localScale.x < 0f);

		// -10 degrees wraps to the nearest way, 0, and clears the mirroring left by the previous
		// facing.
		ani.SetDirection(-10f, 0);
		Assert.Equal(0, ani.Direction);
		Assert.True(go.transform.localScale.x > 0f);
	}

	[Fact]
	public void GridAgentWalksAroundAWallToItsDestinationAndReportsTheEnd()
	{
		NavGridService service = GameHarness.WalledGrid();

		GameObject go = new GameObject("walker");
		// The start cell lies on one side of the harness's wall and the destination at (12.5, 0,
		// 4.5) on the other.
		go.transform.position = new Vector3(4.5f, 0f, 4.5f);
		NavGridAgent agent = go.AddComponent<NavGridAgent>();
		agent.navService = service;
		agent.algorithm = AgentSearchAlgorithm.BV;
		// High speed and acceleration let the walk finish well within the frame budget below.
		agent.speed = 20f;
		agent.acceleration = 100f;
		int completed = 0;
		agent.callbackPathComplete = a => ++completed;

		int obstacle;
		Assert.True(agent.SetDestinationBlindly(new Vector3(12.5f, 0f, 4.5f), out obstacle));
		Assert.True(agent.hasPath);

		bool crossedWall = false;
		// At most 600 frames of 1/30 s, 20 seconds in all; each frame the position must stay on a
		// navigable cell.
		for (int frame = 0; frame < 600 && agent.hasPath; ++frame)
		{
			EngineLoop.RunFrame(1f / 30f);
			GridCell cell = service.GetCell(go.transform.position);
			if (cell == null || !cell.isNavigable)
				crossedWall = true;
		}

		Assert.False(crossedWall);
		Assert.False(agent.hasPath);
		// The completion callback fires exactly once, when the path ends.
		Assert.Equal(1, completed);
		Assert.True(Vector3.Distance(go.transform.position, new Vector3(12.5f, 0f, 4.5f)) < 0.01f);

		// A way the grid shows free is walked straight, without a search.
		Assert.True(agent.SetDestinationBlindly(new Vector3(14.5f, 0f, 14.5f), out obstacle));
		// The steering target is the destination itself, with no waypoints in between.
		Assert.Equal(new Vector3(14.5f, 0f, 14.5f), agent.steeringTarget);
		Object.Destroy(go);
	}

	[Fact]
	public void CampDeployerPostsTheGeneralFirstThenFollowsThePlanShares()
	{
		// Unit kind to count available; the test decrements this same dictionary after each pick,
		// and the deployer's later answers depend on those counts.
		Dictionary<int, int> units = new Dictionary<int, int> { { 1004, 10 }, { 1005, 10 }, { 1021, 1 }, { 1006, 3 } };
		List<CampUnitDeplyer_CampInfo> camps = new List<CampUnitDeplyer_CampInfo> { new CampUnitDeplyer_CampInfo(1, 9), new CampUnitDeplyer_CampInfo(2, 9) };
		Dictionary<long, List<CampUnitData>> plans = new Dictionary<long, List<CampUnitData>>();
		// Camp 1's plan: 75 parts of 1004 to 25 of 1005.
		plans[1] = new List<CampUnitData> { new CampUnitData(1004, 75), new CampUnitData(1005, 25) };
		Dictionary<long, CampGeneralData> generals = new Dictionary<long, CampGeneralData>();
		generals[1] = new CampGeneralData { generalkind = 1021 };
		CampUnitDeployer deployer = new CampUnitDeployer(units, camps, plans, generals);

		List<int> camp1 = new List<int>();
		for (int i = 0; i < 5; ++i)
		{
			// Each call picks one kind for camp 1; the loop removes it from the counts as a
			// deployment would.
			int kind = deployer.GetDeployUnit(1);
			camp1.Add(kind);
			units[kind]--;
		}
		// The general, then three swordmen to one archer.
		Assert.Equal(new[] { 1021, 1004, 1005, 1004, 1004 }, camp1.ToArray());

		// The camp without a plan takes only what no plan claims; then nothing more.
		for (int i = 0; i < 3; ++i)
		{
			// Camp 2 has no plan or general, so it may only take 1006, which no plan or general
			// claims; after three picks none are left.
			Assert.Equal(1006, deployer.GetDeployUnit(2));
			units[1006]--;
		}
		// -1 means there is nothing to deploy.
		Assert.Equal(-1, deployer.GetDeployUnit(2));

		// A camp whose planned kinds ran out takes nothing.
		units[1004] = 0;
		units[1005] = 0;
		Assert.Equal(-1, deployer.GetDeployUnit(1));
	}
}
