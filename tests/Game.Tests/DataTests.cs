using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using BaseTable;
using ValtaNix;
using Xunit;

public class DataTests
{
	static string ShippedNdt(string name)
	{
		return GameHarness.Ndt(name);
	}

	[Fact]
	public void ShippedTableLoadsThroughTheGenericLoader()
	{
		// As at start-up: data under persistentDataPath, the file name checked for the language
		// folder, then the path built by TsLoader (DataLoadLoop.LoadInfo).
		Environment.SetEnvironmentVariable("GAME_DATA_ROOT", GameHarness.DataRoot());
		TsLoader.localRoot = UnityEngine.Application.persistentDataPath;
		string file = NrTSingleton<Language>.Instance.GetLanguageFolderVaildCheck("ndt/siege_constant.txt");
		bool loaded = NDataGenericLoader.Load(TsLoader.GetDataFilePath(file, true, string.Empty), NrTSingleton<TableSiegeConstant>.Instance, () => new NrSiegeConstant(), true);

		Assert.True(loaded);
		NrSiegeConstant row = NrTSingleton<TableSiegeConstant>.Instance.Get("WORKER_BUY_TIME");
		Assert.Equal(3600f, row.PARAM[0]);
		Assert.Equal(string.Empty, row.PARAM_STRING);
	}

	[Fact]
	public void StartUpLoadsEveryTableAfterThePatchStep()
	{
		// As the game starts (the host's scene objects, then Startup), then as GS_PATCH_START_NFY
		// calls MonoPatch.OnPatch: the patch step, DataLoadLoop.Load, and Patch_Complete.
		Environment.SetEnvironmentVariable("GAME_DATA_ROOT", GameHarness.DataRoot());
		UnityEngine.EngineLoop.Reset();
		foreach (string name in new string[] { "UI Root (2D)", "UIEvent" })
			UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(name, typeof(UnityEngine.GameObject))).name = name;
		new UnityEngine.GameObject("@Startup").AddComponent<Startup>();
		for (int i = 0; i < 10; ++i)
			UnityEngine.EngineLoop.RunFrame(1f / 30f);

		// A table that fails to load is logged as an error and skipped.
		MonoPatch.patch_completed = false;
		List<string> errors = LobbyMenuMoreTests.Errors(() =>
		{
			MonoPatch.OnPatch(0);
			for (int i = 0; i < 100 && !MonoPatch.patch_completed; ++i)
				UnityEngine.EngineLoop.RunFrame(1f / 30f);
		});

		Assert.True(MonoPatch.patch_completed);
		Assert.Empty(errors);
		// The PvP farm table is filled by this load alone.
		Assert.Equal(200, NrTSingleton<TablePVPFarm>.Instance.Get().MaxCapacity);
	}

	[Fact]
	public void ReaderFindsSectionsAndWalksTheirRows()
	{
		var dr = new NDataReader();
		Assert.True(dr.LoadFrom("ignored\n[header]\n1\thttp://a\tY\n\n2\thttp://b\tN\n[Table]\nx\n"));

		NDataSection header = dr["header"];
		Assert.Equal(2, header.DataCount);
		Assert.Equal(new[] { "1", "2" }, header.Select(r => r.GetColumn(0)).ToArray());
		// A pass leaves the section at its end until FirstLine goes back.
		Assert.Empty(header);
		header.FirstLine();
		Assert.Equal("1\thttp://a\tY", header.First().ToDataString());

		Assert.True(dr.BeginSection("[Table]"));
		Assert.Equal("x", dr.GetCurrentRow().GetColumn(0));
		Assert.False(dr.NextLine());
		Assert.False(dr.BeginSection("[CommonValue]"));
		Assert.Null(dr["CommonValue"]);
	}

	[Fact]
	public void ShortRowsReadAsDefaultsAndBadNumbersThrow()
	{
		var dr = new NDataReader();
		dr.LoadFrom("[Table]\n7\t\t1.5\tabc\n");
		Assert.True(dr.BeginSection("[Table]"));
		NDataReader.Row row = dr.GetCurrentRow();

		int number;
		float rate;
		string text;
		Assert.True(row.GetColumn(0, out number));
		Assert.Equal(7, number);
		Assert.True(row.GetColumn(2, out rate));
		Assert.Equal(1.5f, rate);
		Assert.False(row.GetColumn(1, out number));
		Assert.Equal(0, number);
		Assert.False(row.GetColumn(9, out text));
		Assert.Equal(string.Empty, text);

		// The ref form keeps the variable when the column is missing.
		int kept = 42;
		Assert.False(row.GetColumn(9, ref kept));
		Assert.Equal(42, kept);

		Assert.Throws<FormatException>(() => row.GetColumn(3, out number));
	}

	[Fact]
	public void MissingFileOrSectionLeavesTheTableAsItWas()
	{
		TableBattleConstant table = NrTSingleton<TableBattleConstant>.Instance;
		NDataGenericLoader.Load(ShippedNdt("battle_constant.txt"), table, () => new NrBattleConstant());

		Assert.False(new NDataReader().Load(ShippedNdt("no_such_table.txt")));
		Assert.False(NDataGenericLoader.Load(ShippedNdt("no_such_table.txt"), table, () => new NrBattleConstant()));
		Assert.False(NDataGenericLoader.LoadResources("[Other]\nPVP_DEMOLISH_TIME\t99\n", table, () => new NrBattleConstant()));
		Assert.Equal(10L, table.GetValue("PVP_DEMOLISH_TIME"));
	}

	[Fact]
	public void TextGroupsLoadFromTheListAndFillTheirArguments()
	{
		string dir = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "TextGroupList.txt"), "[TextFiles]\nInterface\ttext_interface.txt\nMissing\tno_such_file.txt\n");
		File.WriteAllText(Path.Combine(dir, "text_interface.txt"), "[Table]\n670\tLv.{0} {param}\n");

		Assert.False(NTextManager.Instance.LoadFromGroupList(Path.Combine(dir, "TextGroupList.txt"), false, "[TextFiles]"));
		Assert.Equal("Lv.3 {param}", NTextManager.Instance.GetText("interface", 670, 3));
		Assert.Equal(string.Empty, NTextManager.Instance.GetText("Interface", "671"));
		Assert.Equal(string.Empty, NTextManager.Instance.GetText("Missing", "1"));

		string replaced = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref replaced, NTextManager.Instance.GetText("Interface", "670"), "param", "Kim");
		Assert.Equal("Lv.{0} Kim", replaced);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void PvPAchievementProgressIsReadAgainstTheNextStep()
	{
		// As GS_PVP_ACHIEVEMENT_INFO_NFY and the updates after it fill the manager: the row of
		// step + 1 is the goal, and a rate of 1 is a step ready to claim.
		NDataGenericLoader.LoadResources("[Table]\n7\t1\t10\t5\tPvP\t1\n7\t2\t30\t5\tPvP\t2\n", NrTSingleton<TablePvPAchievementInfo>.Instance, () => new NrPvPAchievementInfo());
		CPvPAchievement achieve = NrTSingleton<CPvPAchievement>.Instance;
		achieve.Clear();
		achieve.Add(7, 0, 4);

		Assert.Equal(10, achieve.GetMaxMount(7));
		Assert.Equal(0.4f, achieve.GetStepRate(7));
		Assert.False(achieve.IsAllComplete(7));

		achieve.SetParam(7, 12);
		Assert.Equal(1f, achieve.GetStepRate(7));

		// Past the last step the goal stays the last row and nothing is left to claim.
		achieve.SetStep(7, 2);
		Assert.True(achieve.IsAllComplete(7));
		Assert.Equal(30, achieve.GetMaxMount(7));
		Assert.Equal(0f, achieve.GetStepRate(7));

		// A kind the server sent no record of reads as step 0 with no progress.
		Assert.Null(achieve.Get(8));
		Assert.Equal(0, achieve.GetStep(8));
		Assert.Equal(0, achieve.GetParam(8));
	}
}
