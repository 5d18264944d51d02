using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// What each palace level opens and rewards, built from the NrPalaceUpgradeInfo rows: one
/// NrPalaceUpgradeData per palace level, its inner data keyed by the row's Sort. A
/// BuildingUnitKind cell that is empty or not a number is stored as -1 (none).
/// </summary>
public class TablePalaceUpgradeInfo : NrTSingleton<TablePalaceUpgradeInfo>, ITable
{
	private Dictionary<int, NrPalaceUpgradeData> m_kTable = new Dictionary<int, NrPalaceUpgradeData>();

	private TablePalaceUpgradeInfo()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		m_kTable.Clear();
	}

	/// <summary>
	/// The level's rewards come from its last row; a later row with the same Sort replaces the
	/// earlier one.
	/// </summary>
	public void Add(ISetRow isr)
	{
		NrPalaceUpgradeInfo info = isr as NrPalaceUpgradeInfo;
		if (info == null)
			return;

		NrPalaceUpgradeData data;
		if (!m_kTable.TryGetValue(info.PalaceLv, out data))
		{
			data = new NrPalaceUpgradeData();
			m_kTable.Add(info.PalaceLv, data);
		}

		data.rewardCash = info.RewardCash;
		data.i32Reward_Worker = info.i32Reward_Worker;

		NrPalaceUpgradeInnerData inner = new NrPalaceUpgradeInnerData();
		if (!int.TryParse(info.BuildingUnitKind, out inner.BuildingUnitKind))
			inner.BuildingUnitKind = -1;
		inner.SystemKind = info.SystemKind;
		inner.NewEffect = info.NewEffect != 0;
		data.innerData[info.Sort] = inner;
	}

	/// <summary>
	/// Null for a palace level with no row.
	/// </summary>
	public NrPalaceUpgradeData Get(int palaceLevel)
	{
		NrPalaceUpgradeData data;
		if (!m_kTable.TryGetValue(palaceLevel, out data))
			return null;

		return data;
	}
}
