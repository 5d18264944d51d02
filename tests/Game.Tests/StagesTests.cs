using System;
using System.IO;
using System.Linq;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using Xunit;

[Collection("Game")]
public class StagesTests
{
	[Fact]
	public void TheLobbyAndTheTerritoryShowOnlyWhatTheirStagesOpen()
	{
		// The lobby opens its main dialog; the dialogs it loads ahead wait for their buttons.
		Func<string[]> shown = () => UIFormManager.Instance.hash_UIFormInst.Values.SelectMany(forms => forms).Where(form => form.Visible).Select(form => form.UIObject.name).ToArray();
		using (GameHarness.GameServer lobby = GameHarness.Lobby())
			Assert.Equal(new[] { "lobby3" }, shown());

		// The territory opens its HUD; the build list and the attack and quest dialogs wait too.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory();
		GameHarness.RunFrames(300, () => UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew") == null);
		Assert.Equal(new[] { "ymainui_new9" }, shown());
	}

	[Fact]
	public void ConquestRewardTiersLoadAndCoverTheDestructionRanges()
	{
		// Loaded as DataLoadLoop loads ndt/conquestinfo.txt at start-up.
		Environment.SetEnvironmentVariable("GAME_DATA_ROOT", GameHarness.DataRoot());
		TsLoader.localRoot = UnityEngine.Application.persistentDataPath;
		string file = NrTSingleton<Language>.Instance.GetLanguageFolderVaildCheck("ndt/conquestinfo.txt");
		Assert.True(NDataGenericLoader.Load(TsLoader.GetDataFilePath(file, true, string.Empty), NrTSingleton<TableConquestInfo>.Instance, () => new NrConquestInfo(), true));

		TableConquestInfo table = NrTSingleton<TableConquestInfo>.Instance;
		// ConquestInfoDlg shows grades 1 (SS) to 5 (C) of the step.
		NrConquestInfo ss = table.Get(1, 1);
		Assert.Equal(90, ss.MIN_PERCENT);
		Assert.Equal(100, ss.MAX_PERCENT);
		Assert.Null(table.Get(1, 6));
		Assert.Null(table.Get(2, 1));

		// ConquestWorker.GetReward picks the tier whose range holds the average destruction.
		Assert.Equal(3, table.GetByPercent(1, 50).GRADE);
		Assert.Equal(4, table.GetByPercent(1, 49).GRADE);
		Assert.Null(table.GetByPercent(1, 9));
	}

	[Fact]
	public void LayoutEditMovesABuildingSavesItsCellAndReturnsToTheTerritoryWithIt()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO { i32BuildKind = 3, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
		Func<MainDlg> hud = () => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		Func<bool> inTerritory = () => TerritoryJobsTests.TerritorySceneObjects() && Scene.CurScene == Scene.Type.TERRITORY && hud() != null && hud().Visible
			&& Bank101() != null;

		// The HUD's edit button: the edit stage with its dialog in edit mode.
		Press(Child(hud().transform, "Button_Edit"));
		Func<EditModeDlg> edit = () => UIFormManager.Instance.FindUIForm<EditModeDlg>("EditMode_New3");
		CTerritoryEdit editor = NrTSingleton<CTerritoryEdit>.Instance;
		Func<bool> editing = () => TerritoryJobsTests.TerritorySceneObjects() && Scene.CurScene == Scene.Type.TERRITORY_EDIT && edit() != null && editor.IsEditMode
			&& Bank101() != null;
		GameHarness.RunFrames(150, editing);
		Assert.True(editing());

		// The player taps the bank, takes it off, and puts it back from its inventory row on the
		// first free cell from the middle.
		Bank101().baseGO.SendMessage("OnClick");
		Press(Child(edit().transform, "Button_OneMove"));
		Assert.Null(Bank101());
		Transform grid = Child(edit().transform, "BuildingListDragPanel");
		Assert.Equal(1, grid.childCount);
		Assert.Equal(1, editor.GetInvenBuildingCount());
		Press(grid.GetChild(0));
		Assert.NotNull(Bank101());
		int x = (int)Bank101().Pos.x, y = (int)Bank101().Pos.z;
		Assert.False(x == 20 && y == 24);

		// Save, confirmed in the message box: the request carries both buildings' cells.
		Press(Child(edit().transform, "Button_Save"));
		GameHarness.RunFrames(30, () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1") != null);
		Press(Child(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1").transform, "Button_Yes"));
		GS_BUILD_POS_EDIT_OK_REQ req = server.Expect(ePACKET_ID.GS_BUILD_POS_EDIT_OK_REQ).GetPacket<GS_BUILD_POS_EDIT_OK_REQ>();
		Assert.Equal(2, req.BuildCnt);
		int b = Array.IndexOf(req.BIDX, 101L), p = Array.IndexOf(req.BIDX, 100L);
		Assert.Equal((x, y), (req.CellX[b], req.CellY[b]));
		Assert.Equal((30, 30), (req.CellX[p], req.CellY[p]));

		// The server's ACK: back in the territory, the bank's object on its new cell.
		Func<bool> back = () => inTerritory() && Bank101().Pos.x == x && Bank101().Pos.z == y;
		server.Reply(back, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_BUILD_POS_EDIT_OK_ACK, new GS_BUILD_POS_EDIT_OK_ACK { Result = 0 }));
		GameHarness.RunFrames(150, back);
		Assert.True(back());
		Assert.True(NrTSingleton<TerritoryMap>.Instance.GetCell(x, y).Block);
		Assert.False(NrTSingleton<TerritoryMap>.Instance.GetCell(20, 24).Block);
	}

	[Fact]
	public void LayoutEditSavesABuildingTakenOffAgainAtItsOldCellAndDrawsItThere()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO { i32BuildKind = 3, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
		Func<MainDlg> hud = () => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		Press(Child(hud().transform, "Button_Edit"));
		Func<EditModeDlg> edit = () => UIFormManager.Instance.FindUIForm<EditModeDlg>("EditMode_New3");
		GameHarness.RunFrames(150, () => TerritoryJobsTests.TerritorySceneObjects() && Scene.CurScene == Scene.Type.TERRITORY_EDIT && edit() != null && Bank101() != null);
		Func<Transform> yes = () => Child(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1").transform, "Button_Yes");

		// The bank off, back on another cell, then everything off, and saved.
		Bank101().baseGO.SendMessage("OnClick");
		Press(Child(edit().transform, "Button_OneMove"));
		Press(Child(edit().transform, "BuildingListDragPanel").GetChild(0));
		Assert.False(Bank101().Pos.x == 20 && Bank101().Pos.z == 24);
		Press(Child(edit().transform, "Button_AllMove"));
		Press(yes());
		Assert.Null(Bank101());
		Press(Child(edit().transform, "Button_Save"));
		Press(yes());
		GS_BUILD_POS_EDIT_OK_REQ req = server.Expect(ePACKET_ID.GS_BUILD_POS_EDIT_OK_REQ).GetPacket<GS_BUILD_POS_EDIT_OK_REQ>();
		int b = Array.IndexOf(req.BIDX, 101L);
		Assert.Equal((20, 24), (req.CellX[b], req.CellY[b]));

		// After the server's OK the bank is drawn where the save sent it.
		Func<bool> back = () => TerritoryJobsTests.TerritorySceneObjects() && Scene.CurScene == Scene.Type.TERRITORY && Bank101() != null && Bank101().Pos.x == 20 && Bank101().Pos.z == 24;
		server.Reply(back, NkPacketFormat.MakePacket((int)ePACKET_ID.GS_BUILD_POS_EDIT_OK_ACK, new GS_BUILD_POS_EDIT_OK_ACK { Result = 0 }));
		GameHarness.RunFrames(150, back);
		Assert.True(back());
	}

	/// <summary>The bank's scene object, among those TObjectManager keeps.</summary>
	static TBuildingObj Bank101()
	{
		var buildings = (System.Collections.Generic.List<TBuildingObj>)typeof(TObjectManager).GetField("s_kBuildings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		return buildings.Find(b => b.IDX == 101 && b.baseGO != null);
	}

	static void Press(Transform button)
	{
		button.gameObject.SendMessage("OnClick");
	}

	static Transform Child(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
				return child;
			Transform found = Child(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
