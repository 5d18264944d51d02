using System.Collections.Generic;

/// <summary>
/// The player's achievements of one kind of table as the server sends them, read against that
/// table: the row of step + 1 is the goal being worked on. CAchievement and CPvPAchievement name
/// their table through the row hooks.
/// </summary>
public abstract class AchievementProgress<T, TInfo> : NrTSingleton<T> where T : class where TInfo : CAchievementInfo, new()
{
	private Dictionary<int, TInfo> m_kAchievementList = new Dictionary<int, TInfo>();

	private bool m_bNotice = false;

	/// <summary>
	/// False when the table has no row for this kind and step.
	/// </summary>
	protected abstract bool HasRow(int kind, byte step);

	/// <summary>
	/// The count the row asks for.
	/// </summary>
	protected abstract int RowParam(int kind, byte step);

	protected abstract string RowTitle(int kind, byte step);

	/// <summary>
	/// The kinds in the table's order.
	/// </summary>
	protected abstract IEnumerable<int> TableKinds();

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
		TInfo info = new TInfo();
		info.Kind = kind;
		info.Step = step;
		info.Param = param;
		m_kAchievementList[kind] = info;
	}

	/// <summary>
	/// Null for a kind the server sent no record of.
	/// </summary>
	public TInfo Get(int kind)
	{
		TInfo info;
		if (!m_kAchievementList.TryGetValue(kind, out info))
			return null;

		return info;
	}

	private TInfo GetOrAdd(int kind)
	{
		TInfo info = Get(kind);
		if (info == null)
		{
			Add(kind, 0, 0);
			info = m_kAchievementList[kind];
		}
		return info;
	}

	public byte GetStep(int kind)
	{
		TInfo info = Get(kind);
		return info == null ? (byte)0 : info.Step;
	}

	public void SetStep(int kind, int step)
	{
		GetOrAdd(kind).Step = (byte)step;
	}

	public int GetParam(int kind)
	{
		TInfo info = Get(kind);
		return info == null ? 0 : info.Param;
	}

	public void SetParam(int kind, int param)
	{
		GetOrAdd(kind).Param = param;
	}

	/// <summary>
	/// A count that a packet carries as ulong.
	/// </summary>
	public void SetParam(int kind, ulong param)
	{
		SetParam(kind, (int)param);
	}

	public void SetNotice(bool notice)
	{
		m_bNotice = notice;
	}

	/// <summary>
	/// The goal row's step (step + 1), or the current step once the last step is reached; -1 when
	/// the table has neither row.
	/// </summary>
	private int GetGoalStep(int kind)
	{
		byte step = GetStep(kind);
		if (HasRow(kind, (byte)(step + 1)))
			return step + 1;

		return HasRow(kind, step) ? step : -1;
	}

	public string GetTitle(int kind)
	{
		int goal = GetGoalStep(kind);
		return goal < 0 ? string.Empty : RowTitle(kind, (byte)goal);
	}

	/// <summary>
	/// The count the goal row asks for.
	/// </summary>
	public int GetMaxMount(int kind)
	{
		int goal = GetGoalStep(kind);
		return goal < 0 ? 0 : RowParam(kind, (byte)goal);
	}

	/// <summary>
	/// The table has no row after the current step.
	/// </summary>
	public bool IsAllComplete(int kind)
	{
		return !HasRow(kind, (byte)(GetStep(kind) + 1));
	}

	/// <summary>
	/// The next step is listed but has no count to reach yet.
	/// </summary>
	public bool IsComingSoon(int kind)
	{
		byte next = (byte)(GetStep(kind) + 1);
		return HasRow(kind, next) && RowParam(kind, next) <= 0;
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
		foreach (int key in TableKinds())
		{
			if (key == kind)
				return order;
			order++;
		}
		return order;
	}
}
