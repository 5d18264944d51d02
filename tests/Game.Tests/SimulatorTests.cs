/*
 * Runs the battle simulator headless on a small plunder that SetUpSiege builds from the shipped
 * tables LoadBattleTables reads, and that RunToEnd steps at fixed 0.05 second frames. The tests
 * check its end, its saved replay run again as the server runs it, targeting, hits and buffs,
 * upgrades, a dog's chase, the seeded random numbers and path search. The tables are held in
 * shared singletons, so a test that loads rows of its own reloads the shipped ones when it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BaseTable;
using NavMeshPlus.Plugin;
using Simulator;
using UnityEngine;
using Xunit;

public class SimulatorTests
{
	const long Attacker = 1;
	const long Defender = 2;
	const int Swordman = 1004;
	const int Bank = 3;
	const int Dog = 1054;

	/// <summary>The tables a siege reads, from the shipped data, as a server loads them.</summary>
	internal static void LoadBattleTables()
	{
		string root = GameHarness.DataRoot();
		Environment.SetEnvironmentVariable("GAME_DATA_ROOT", root);
		string ndt = Path.Combine(root, "Persistent", "ndt");
		// Each table's info type is set to the siege's before it loads; every load is asserted, so
		// a load that returns false fails the test here rather than later in the battle.
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "unitinfo.txt"), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo()));
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "buildinginfo.txt"), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "pvpfarm.txt"), NrTSingleton<TablePVPFarm>.Instance, () => new NrTablePVPFarm()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "camp.txt"), NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo()));
		NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "battlepriority.txt"), NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo()));
	}

	/// <summary>
	/// A plunder on the shipped 24x24 map: the attacker holds three swordmen and drops two at
	/// frame 2; the defender has one bank at (16, 16).
	/// </summary>
	internal static Simulator.Simulator SetUpSiege(int seed)
	{
		LoadBattleTables();
		var sim = new Simulator.Simulator(false, false);
		sim.skipSync = true;
		// The unit and battle viewers are the dummy ones, so the battle runs with no scene.
		sim.SetInteropCallback(() => new DummyUnitViewer(), () => new DummyBattleViewer(), null, null);
		sim.EnqueSyncMessage(new SimInitData(10, 0.05f, 1, 0, 0, (int)SimBattleRoom.eType.SIEGE_NORMAL, true, seed, 1000, 0,
			Attacker, false, 0, 60f, 0f, Defender, "plain24", 1000, 0, false));
		sim.battleRoom.LoadMap4Server(1);
		sim.EnqueSyncMessage(new SimAddPlayer(Attacker, "attacker", 1, (int)BattlePlayer.eType.PC, (int)BattleTeam.eTeamType.Attack, 0, 1, string.Empty, -1, null, 0, 0, null, null));
		sim.EnqueSyncMessage(new SimAddPlayer(Defender, "defender", 1, (int)BattlePlayer.eType.NPC, (int)BattleTeam.eTeamType.Defense, 1, 1, string.Empty, -1, null, 0, 0, null, null));
		sim.EnqueSyncMessage(new SimMsgAfterSetting());
		sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, Defender, 100, 16, 16, Bank, 1, 0, 0, 0, 1, false));
		sim.EnqueSyncMessage(new SimUnitInfo(Attacker, Swordman, 1, 3));
		sim.StartClientBattle();
		// The drops are queued after the battle starts and carry frame 2, at cells (4, 4) and (5,
		// 4), some way from the bank at (16, 16).
		sim.EnqueSyncMessage(new SimMsgDrop(2, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 4, 4, false));
		sim.EnqueSyncMessage(new SimMsgDrop(2, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 5, 4, false));
		return sim;
	}

	internal static void RunToEnd(Simulator.Simulator sim)
	{
		// At most 2000 frames of 0.05 seconds, 100 seconds of battle; reaching that limit returns
		// quietly, so callers check IsEndGame themselves.
		for (int n = 0; n < 2000 && !sim.battleRoom.IsEndGame; ++n)
			sim.Update(0.05f);
	}

	[Fact]
	public void SmallSiegeRunsFrameByFrameToTheAttackersWin()
	{
		var sim = SetUpSiege(1234);
		RunToEnd(sim);

		Assert.True(sim.battleRoom.IsEndGame);
		Assert.Equal(0, sim.battleRoom.winTeam);
		Assert.Equal(100, sim.battleRoom.GetBreakPercent());
		// The two swordmen must break the bank in under 1200 frames, a minute at 0.05 seconds
		// each.
		Assert.True(sim.curSimFrame < 1200);
		Assert.NotEqual(0L, sim.battleRoom.GetSimulatorHashValueLast());
	}

	[Fact]
	public void SavedReplayRunsOnTheServerToTheSameEndAndHash()
	{
		var sim = SetUpSiege(99);
		RunToEnd(sim);
		string file = Path.Combine(Path.GetTempPath(), "sim-replay-" + Guid.NewGuid().ToString("N") + ".json");
		try
		{
			// An empty string is what SaveReplay and LoadReplay return on success.
			Assert.Equal(string.Empty, sim.SaveReplay(file));
			var replay = new ReplayData();
			Assert.Equal(string.Empty, Simulator.Simulator.LoadReplay(true, file, ref replay));
			Assert.Equal(100, replay.destroyPercent);

			// A fresh simulator plays the loaded replay as the server does; the same frame, winner
			// and last hash show the battle follows from the saved inputs alone.
			var server = new Simulator.Simulator(true, true);
			server.SetInteropCallback(() => new DummyUnitViewer(), () => new DummyBattleViewer(), null, null);
			server.RunServerSimulation(replay);

			Assert.Equal(sim.curSimFrame, server.curSimFrame);
			Assert.Equal(sim.battleRoom.winTeam, server.battleRoom.winTeam);
			Assert.Equal(sim.battleRoom.GetSimulatorHashValueLast(), server.battleRoom.GetSimulatorHashValueLast());
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void TargetingTakesTheNearestEnemyOfAPriorityAboveZero()
	{
		var sim = SetUpSiege(7);
		RunToEnd(sim);
		SimBattleRoom room = sim.battleRoom;
		BattleUnit soldier = room.GetUserUnitList(Attacker).First(u => u.Kind == Swordman);

		// The bank is gone; of two new banks the nearer one is taken, and enemies of another
		// kind (no priority row) are never taken.
		BattleUnit far = room.CreateUnit(Defender, Bank, 1, 20, 20);
		BattleUnit near = room.CreateUnit(Defender, Bank, 1, soldier.Pos.x + 3, soldier.Pos.z);
		Assert.Same(near, room.FindEnemy(soldier, false));
		// Turned round, the bank looking for the swordmen finds nothing.
		Assert.Null(room.FindEnemy(near, false));
	}

	[Fact]
	public void AHitTakesTheAttackPowerAndABuffRaisesItForItsTime()
	{
		var sim = SetUpSiege(7);
		SimBattleRoom room = sim.battleRoom;
		// One frame is run before the bank is looked up and units are made.
		sim.Update(0.05f);
		BattleUnit bank = room.GetUserUnitList(Defender).Single();
		BattleUnit soldier = room.CreateUnit(Attacker, Swordman, 1, 14, 16);
		int hp = bank.HP;

		soldier.Hit(false, bank);
		// A swordman's hit takes 30, its attack power.
		Assert.Equal(hp - 30, bank.HP);

		soldier.buffs.Add(1, false, 1.0, new BuffAttackPower(20));
		soldier.Hit(false, bank);
		// With the buff's 20 the second hit takes 50, so 80 in all: 30 + 50.
		Assert.Equal(hp - 80, bank.HP);

		// Buffs are looked at every half second, so a one second buff is gone within two.
		for (int i = 0; i < 40; ++i)
			sim.Update(0.05f);
		// Forty frames of 0.05 seconds are two seconds, past the buff's one second and the
		// half-second check, so the attack power is back to 30.
		Assert.Equal(30, soldier.AttackPower);
	}

	[Fact]
	public void AnUpgradeForAllMeleeUnitsRaisesTheHpOfASwordmanMadeAfterIt()
	{
		var sim = SetUpSiege(7);
		SimBattleRoom room = sim.battleRoom;
		sim.Update(0.05f);
		int hp = room.CreateUnit(Attacker, Swordman, 1, 14, 16).MaxHP;

		// -4 is the group key of every melee unit.
		room.GetPlayer(Attacker).UpgradeAction_Status(NrPvpTech.eParamType.STATUS_HP, "-4/100");
		// The 100 after the slash is what the MaxHP of a swordman made after the upgrade gains.
		Assert.Equal(hp + 100, room.CreateUnit(Attacker, Swordman, 1, 14, 17).MaxHP);
	}

	[Fact]
	public void ADogOfTheDefenceRunsAtTheSwordmenOutOfItsReachAndBitesOne()
	{
		var sim = SetUpSiege(7);
		try
		{
			// The doghouse's dog (rows of the tests' own beside the shipped ones): a swordman's
			// numbers with the dog's AI, and swordmen its prey.
			string[] units = File.ReadAllLines(GameHarness.Ndt("unitinfo.txt"));
			string swordman = units.First(l => l.StartsWith(Swordman + "\t"));
			// The dog's row is the swordman's row with its kind and name swapped and its AI
			// changed from normal to poongsan, appended after all the shipped rows.
			Assert.True(ValtaNix.NDataGenericLoader.LoadResources(string.Join("\n", units) + "\n" + swordman.Replace(Swordman + "\tSWORDMAN", Dog + "\tPOONGSAN").Replace("\tnormal\t", "\tpoongsan\t") + "\n", NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo()));
			// This priority row lets the dog take swordmen with priority 1; without a row, as the
			// targeting test shows, it would take nothing.
			Assert.True(ValtaNix.NDataGenericLoader.LoadResources(File.ReadAllText(GameHarness.Ndt("battlepriority.txt")) + "\n" + Dog + "\tPOONGSAN\t" + Swordman + "\t1\n", NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo()));
			SimBattleRoom room = sim.battleRoom;
			sim.Update(0.05f);

			// It stands aside of the swordmen's way to the bank, in sight of them and out of its
			// reach: it runs at them and bites.
			room.CreateUnit(Defender, Dog, 1, 10, 4);
			Func<bool> bitten = () => room.GetUserUnitList(Attacker).Any(u => u.Kind == Swordman && u.HP < u.MaxHP);
			// Up to 400 frames, 20 seconds, for any swordman to drop below full HP.
			for (int n = 0; n < 400 && !bitten(); ++n)
				sim.Update(0.05f);
			Assert.True(bitten());
		}
		finally
		{
			// The shipped tables are loaded again, because the tables are shared singletons and
			// the dog's rows would otherwise stay for later tests.
			LoadBattleTables();
		}
	}

	[Fact]
	public void TheSameSeedDrawsTheSameNumbersAndIntegerRangesIncludeBothEnds()
	{
		var a = new WellRandom.Random(42, null);
		var b = new WellRandom.Random(42, null);
		var seen = new HashSet<int>();
		for (int i = 0; i < 200; ++i)
		{
			// Integer ranges include both ends, so -2 to 2 has five values, and 200 draws are
			// expected to hit all of them.
			int x = a.Range(-2, 2);
			Assert.Equal(x, b.Range(-2, 2));
			seen.Add(x);
		}
		Assert.Equal(new[] { -2, -1, 0, 1, 2 }, seen.OrderBy(v => v).ToArray());
		Assert.Equal(200, a.GetDrawCount());

		// Seed restarts the sequence and the draw count, so the next draw equals a fresh
		// generator's first.
		a.Seed(42, null);
		Assert.Equal(0, a.GetDrawCount());
		Assert.Equal(new WellRandom.Random(42, null).Range(0.0, 1.0), a.Range(0.0, 1.0));
		Assert.Equal(3, a.Range(3, 3));
	}

	[Fact]
	public void PathSearchGoesAroundAWallAndTheLineOfCellsWalksTheMajorAxis()
	{
		// Traced: x steps one cell each time and y, at half steps, rounds up, 0.5 to 1 and 1.5 to
		// 2, giving (1, 1), (2, 1), (3, 2), (4, 2); the start cell is left out.
		var cells = DDALine.Rasterize(new Point(0, 0), new Point(4, 2)).ToList();
		Assert.Equal(new[] { new Point(1, 1), new Point(2, 1), new Point(3, 2), new Point(4, 2) }, cells);

		var service = GameHarness.WalledGrid();

		// A* from (4.5, 4.5) to (12.5, 4.5); the straight way runs through column 8.
		Assert.True(service.FindPathBlindly(new Vector3d(4.5, 0, 4.5), new Vector3d(12.5, 0, 4.5), 64, AgentSearchAlgorithm.AStar, null));
		var path = new Stack<Vector3d>();
		service.FillPath(path);
		var points = path.ToList();
		// The path must rise above z 12 to round the wall and never touch column 8 at z 13 or
		// below.
		Assert.Contains(points, p => p.z > 12);
		Assert.DoesNotContain(points, p => (int)p.x == 8 && p.z <= 13);
	}
}
