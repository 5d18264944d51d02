using System;
using System.IO;
using BaseTable;
using NavMeshPlus.Plugin;
using Simulator;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ReplayTests
{
	const long Attacker = 1;
	const long Defender = 2;
	const int Swordman = 1004;
	const int Bank = 3;

	[Fact]
	public void ALocalReplayFilePlaysInTheReplayStageToTheBattlesEndAndDestroyPercent()
	{
		string ndt = Path.Combine(GameHarness.DataRoot(), "Persistent", "ndt");
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "unitinfo.txt"), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo()));
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "buildinginfo.txt"), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "pvpfarm.txt"), NrTSingleton<TablePVPFarm>.Instance, () => new NrTablePVPFarm()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "camp.txt"), NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo()));
		Assert.True(ValtaNix.NDataGenericLoader.Load(Path.Combine(ndt, "battlepriority.txt"), NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo()));
		GameHarness.StartGame();

		// A plunder played headless on the shipped 24x24 map: two swordmen dropped at frame 2
		// against one bank; it ends, and its replay is saved where GMListDlg reads local replays.
		var battle = new Simulator.Simulator(false, false);
		battle.skipSync = true;
		battle.SetInteropCallback(() => new DummyUnitViewer(), () => new DummyBattleViewer(), null, null);
		battle.EnqueSyncMessage(new SimInitData(10, 0.05f, 1, 0, 0, (int)SimBattleRoom.eType.SIEGE_NORMAL, true, 99, 1000, 0,
			Attacker, false, 0, 60f, 0f, Defender, "plain24", 1000, 0, false));
		battle.battleRoom.LoadMap4Server(1);
		battle.EnqueSyncMessage(new SimAddPlayer(Attacker, "attacker", 1, (int)BattlePlayer.eType.PC, (int)BattleTeam.eTeamType.Attack, 0, 1, string.Empty, -1, null, 0, 0, null, null));
		battle.EnqueSyncMessage(new SimAddPlayer(Defender, "defender", 1, (int)BattlePlayer.eType.NPC, (int)BattleTeam.eTeamType.Defense, 1, 1, string.Empty, -1, null, 0, 0, null, null));
		battle.EnqueSyncMessage(new SimMsgAfterSetting());
		battle.EnqueSyncMessage(new SimAddBuilding(-1, 0, Defender, 100, 16, 16, Bank, 1, 0, 0, 0, 1, false));
		battle.EnqueSyncMessage(new SimUnitInfo(Attacker, Swordman, 1, 3));
		battle.StartClientBattle();
		battle.EnqueSyncMessage(new SimMsgDrop(2, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 4, 4, false));
		battle.EnqueSyncMessage(new SimMsgDrop(2, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, Swordman, 1, 5, 4, false));
		for (int n = 0; n < 2000 && !battle.battleRoom.IsEndGame; ++n)
			battle.Update(0.05f);
		Assert.True(battle.battleRoom.IsEndGame);
		string name = TsPlatform.IsEditor || GlobalFunc.IsDev() ? "performance_siege.json" : ValtaNix.NDataReader.GetMD5("performance_siege.json");
		string path = TsLoader.GetDataFilePath("ndt/replay/" + name, true, "");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		try
		{
			Assert.Equal(string.Empty, battle.SaveReplay(path));

			// The map's grid, which the battle scene's "@NavGridPathFind" hands to NavGridMain; the
			// repository holds no scenes, so it comes from the shipped grid file.
			if (GridMapCache.GetGridMap(1) == null)
				Assert.True(GridMapCache.AddGridMap(1, "plain24", Application.dataPath));
			GridCells grid = new GridCells();
			GridCells cached = GridMapCache.GetGridMap(1);
			grid.Clone(ref cached);
			NavGridMain.AddContext("@NavGridPathFind", grid, 16);
			// The battle UI routes its clicks to this scene object by name; made blank, as the host
			// makes the first scene's objects.
			if (GameObject.Find("UIEventAttackMain") == null)
				UnityEngine.Object.Instantiate(Resources.Load("UIEventAttackMain", typeof(GameObject))).name = "UIEventAttackMain";

			// The GM list, as the GM button opens it; its local siege replay button reserves the
			// replay stage on that file, which plays it to the end.
			GMListDlg list = UIFormManager.Instance.OpenUIForm<GMListDlg>("GMList", TsLoadRequest.LoadType.None, "UI Root (2D)");
			list.UIObject.transform.Find("Button_Event29").gameObject.SendMessage("OnClick");
			GameHarness.RunFrames(3000, () => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.IsEndGame);

			Assert.Equal(Teldetec.Framework.Stage.Scene.Type.SimBattleReplay, Teldetec.Framework.Stage.Scene.CurScene);
			SimBattleRoom room = SimBattleStage.battleRoom;
			Assert.NotNull(room);
			Assert.NotSame(battle.battleRoom, room);
			Assert.IsType<BattleViewer>(room.simBattleViewer);
			Assert.True(room.IsEndGame);
			Assert.Equal(battle.battleRoom.winTeam, room.winTeam);
			Assert.Equal(battle.battleRoom.GetBreakPercent(), room.GetBreakPercent());
			Assert.Equal(100, room.GetBreakPercent());
			Assert.Equal(battle.battleRoom.SimFrame, room.SimFrame);
			Assert.Equal(battle.battleRoom.GetSimulatorHashValueLast(), room.GetSimulatorHashValueLast());

			// The stage's end handling: the replay notice offers to play again and shows the share
			// destroyed.
			ReplayNoticeDlg dlg = UIFormManager.Instance.FindUIForm<ReplayNoticeDlg>("ReplayNotice_New2");
			Assert.NotNull(dlg);
			Transform again = dlg.UIObject.transform.Find("Center/Button_PlayAgain");
			GameHarness.RunFrames(10, () => again.gameObject.activeSelf);
			Assert.True(again.gameObject.activeSelf);
			Assert.Equal("100%", dlg.UIObject.transform.Find("Top/WinRate/Label_DestroyNumber").GetComponent<UILabel>().text);
		}
		finally
		{
			File.Delete(path);
		}
	}
}
