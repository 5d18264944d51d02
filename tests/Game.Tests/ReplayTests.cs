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
		GameHarness.StartGame();

		// A plunder played headless on the shipped 24x24 map: two swordmen dropped at frame 2
		// against one bank; it ends, and its replay is saved where GMListDlg reads local replays.
		var battle = SimulatorTests.SetUpSiege(99);
		SimulatorTests.RunToEnd(battle);
		Assert.True(battle.battleRoom.IsEndGame);
		string name = TsPlatform.IsEditor || GlobalFunc.IsDev() ? "performance_siege.json" : ValtaNix.NDataReader.GetMD5("performance_siege.json");
		string path = TsLoader.GetDataFilePath("ndt/replay/" + name, true, "");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		try
		{
			Assert.Equal(string.Empty, battle.SaveReplay(path));

			GameHarness.BattleScene();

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
