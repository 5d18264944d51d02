using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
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
		string ndt = Path.Combine(GameHarness.DataRoot(), "Persistent", "ndt");
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "unitinfo.txt"), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo()));
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "buildinginfo.txt"), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "siegeupgradeinfo.txt"), NrTSingleton<TableSiegeUpgradeInfo>.Instance, () => new NrSiegeUpgradeInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "pvpfarm.txt"), NrTSingleton<TablePVPFarm>.Instance, () => new NrTablePVPFarm()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "camp.txt"), NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "battlepriority.txt"), NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo()));
		GameHarness.StartGame();
		// The map's grid, which the battle scene's "@NavGridPathFind" hands to NavGridMain when the
		// scene loads; the repository holds no scenes, so it comes from the shipped grid file.
		if (GridMapCache.GetGridMap(1) == null)
			Assert.True(GridMapCache.AddGridMap(1, "plain24", Application.dataPath));
		GridCells grid = new GridCells();
		GridCells cached = GridMapCache.GetGridMap(1);
		grid.Clone(ref cached);
		NavGridMain.AddContext("@NavGridPathFind", grid, 16);
		// The battle UI routes its clicks to this scene object by name; the repository holds no
		// scenes, so it is made blank, as the host makes the first scene's objects.
		if (GameObject.Find("UIEventAttackMain") == null)
			UnityEngine.Object.Instantiate(Resources.Load("UIEventAttackMain", typeof(GameObject))).name = "UIEventAttackMain";

		// The player's territory as the server sends it at login, then the reply and the records
		// that follow it in the stream: one bank and two swordmen of the defender.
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

		// Sent over the game connection; the frame's network update hands each to its handler, and
		// the stage system moves to the battle stage the reply reserves.
		GameHarness.Serve(150, () => SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame > 0, territory, packet);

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
}
