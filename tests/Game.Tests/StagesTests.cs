using System;
using System.IO;
using ValtaNix;
using Xunit;

public class StagesTests
{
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
}
