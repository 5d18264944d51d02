using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// One step of a PvP achievement.
/// Row layout: Kind, Step, Param (the count to reach), RewardCash, StatusText_Type,
/// StatusText_Idx; StatusText is the text those two name.
/// </summary>
public class NrPvPAchievementInfo : ISetRow
{
	public int Kind;
	public byte Step;
	public int Param;
	public int RewardCash;
	public string StatusText_Type = string.Empty;
	public string StatusText_Idx = string.Empty;
	public string StatusText = string.Empty;

	public NrPvPAchievementInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int index = 0;
		row.GetColumn(index++, ref Kind);
		row.GetColumn(index++, ref Step);
		row.GetColumn(index++, ref Param);
		row.GetColumn(index++, ref RewardCash);
		row.GetColumn(index++, ref StatusText_Type);
		row.GetColumn(index++, ref StatusText_Idx);
		StatusText = NTextManager.Instance.GetText(StatusText_Type, StatusText_Idx, string.Empty);
	}
}

/// <summary>
/// The PvP achievements grouped by Kind, then by Step. For a repeated Kind and Step the first row
/// wins.
/// </summary>
public class TablePvPAchievementInfo : NrTSingleton<TablePvPAchievementInfo>, ITable
{
	private Dictionary<int, Dictionary<byte, NrPvPAchievementInfo>> achievementInfoList = new Dictionary<int, Dictionary<byte, NrPvPAchievementInfo>>();

	TablePvPAchievementInfo()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		achievementInfoList.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrPvPAchievementInfo info = isr as NrPvPAchievementInfo;
		if (info == null)
			return;

		Dictionary<byte, NrPvPAchievementInfo> steps;
		if (!achievementInfoList.TryGetValue(info.Kind, out steps))
		{
			steps = new Dictionary<byte, NrPvPAchievementInfo>();
			achievementInfoList.Add(info.Kind, steps);
		}

		if (!steps.ContainsKey(info.Step))
			steps.Add(info.Step, info);
	}

	/// <summary>
	/// Null for an unknown kind or step.
	/// </summary>
	public NrPvPAchievementInfo Get(int kind, byte step)
	{
		Dictionary<byte, NrPvPAchievementInfo> steps;
		NrPvPAchievementInfo info;
		if (!achievementInfoList.TryGetValue(kind, out steps) || !steps.TryGetValue(step, out info))
			return null;

		return info;
	}

	public Dictionary<int, Dictionary<byte, NrPvPAchievementInfo>> GetList()
	{
		return achievementInfoList;
	}
}
