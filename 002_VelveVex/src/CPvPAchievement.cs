using System.Collections.Generic;

/// <summary>
/// The player's PvP achievements as the server sends them (GS_PVP_ACHIEVEMENT_INFO_NFY and the
/// updates after it), read against TablePvPAchievementInfo: the row of step + 1 is the goal being worked on.
/// </summary>
public class CPvPAchievement : NrTSingleton<CPvPAchievement>
{
	private Dictionary<int, CPvPAchievementInfo> m_kAchievementList = new Dictionary<int, CPvPAchievementInfo>();

	private bool m_bNotice = false;

	private CPvPAchievement()
	{
	}

	public void Clear()
	{
		m_kAchievementList.Clear();
		m_bNotice = false;
	}

	/// <summary>
	/// A kind sent again replaces the earlier record.
	/// </summary>
	public void Add(int kind, byte step, int param)
	{
		CPvPAchievementInfo info = new CPvPAchievementInfo();
		info.Kind = kind;
		info.Step = step;
		info.Param = param;
		m_kAchievementList[kind] = info;
	}

	/// <summary>
	/// Null for a kind the server sent no record of.
	/// </summary>
	public CPvPAchievementInfo Get(int kind)
	{
		CPvPAchievementInfo info;
		if (!m_kAchievementList.TryGetValue(kind, out info))
			return null;

		return info;
	}

	private CPvPAchievementInfo GetOrAdd(int kind)
	{
		CPvPAchievementInfo info = Get(kind);
		if (info == null)
		{
			Add(kind, 0, 0);
			info = m_kAchievementList[kind];
		}
		return info;
	}

	public byte GetStep(int kind)
	{
		CPvPAchievementInfo info = Get(kind);
		return info == null ? (byte)0 : info.Step;
	}

	public void SetStep(int kind, int step)
	{
		GetOrAdd(kind).Step = (byte)step;
	}

	public int GetParam(int kind)
	{
		CPvPAchievementInfo info = Get(kind);
		return info == null ? 0 : info.Param;
	}

	public void SetParam(int kind, int param)
	{
		GetOrAdd(kind).Param = param;
	}

	public void SetNotice(bool notice)
	{
		m_bNotice = notice;
	}

	/// <summary>
	/// The goal row (step + 1), or the current step's row once the last step is reached.
	/// </summary>
	private NrPvPAchievementInfo GetGoalInfo(int kind)
	{
		byte step = GetStep(kind);
		NrPvPAchievementInfo goal = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, (byte)(step + 1));
		if (goal == null)
			goal = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, step);

		return goal;
	}

	/// <summary>
	/// A PvP row names no title: the goal row's status text stands for it.
	/// </summary>
	public string GetTitle(int kind)
	{
		NrPvPAchievementInfo goal = GetGoalInfo(kind);
		return goal == null ? string.Empty : goal.StatusText;
	}

	/// <summary>
	/// The count the goal row asks for.
	/// </summary>
	public int GetMaxMount(int kind)
	{
		NrPvPAchievementInfo goal = GetGoalInfo(kind);
		return goal == null ? 0 : goal.Param;
	}

	/// <summary>
	/// The table has no row after the current step.
	/// </summary>
	public bool IsAllComplete(int kind)
	{
		return NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, (byte)(GetStep(kind) + 1)) == null;
	}

	/// <summary>
	/// The next step is listed but has no count to reach yet.
	/// </summary>
	public bool IsComingSoon(int kind)
	{
		NrPvPAchievementInfo next = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(kind, (byte)(GetStep(kind) + 1));
		return next != null && next.Param <= 0;
	}

	/// <summary>
	/// Progress toward the next step, 0 to 1; 1 means the step can be claimed. 0 once every step
	/// is done or while the next one is coming soon.
	/// </summary>
	public float GetStepRate(int kind)
	{
		if (IsAllComplete(kind) || IsComingSoon(kind))
			return 0f;

		float rate = (float)GetParam(kind) / (float)GetMaxMount(kind);
		return rate > 1f ? 1f : rate;
	}

	/// <summary>
	/// The kind's place in the table's order.
	/// </summary>
	public int GetOrder(int kind)
	{
		int order = 0;
		foreach (int key in NrTSingleton<TablePvPAchievementInfo>.Instance.GetList().Keys)
		{
			if (key == kind)
				return order;
			order++;
		}
		return order;
	}
}
