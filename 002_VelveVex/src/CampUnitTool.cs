using System.Collections.Generic;

/// <summary>
/// Shares of the unit kinds of a camp, in whole percent.
/// </summary>
public static class CampUnitTool
{
	/// <summary>
	/// Shares out remain percent among the units in proportion to their present shares (evenly when
	/// they have none), each keeping at least 1%, so that the units' rates add up to remain.
	/// </summary>
	public static void arrange(List<CampUnitData> units, int remain)
	{
		int count = units.Count;
		if (count == 0)
			return;

		float total = 0f;
		foreach (CampUnitData unit in units)
			total += System.Math.Max(unit.rate_float, 0f);

		int assigned = 0;
		foreach (CampUnitData unit in units)
		{
			float share = (total > 0f) ? remain * System.Math.Max(unit.rate_float, 0f) / total : remain / (float)count;
			unit.rate = System.Math.Max(1, (int)share);
			unit.rate_float = share;
			assigned += unit.rate;
		}

		// Whole percents lost to rounding go to (or come from) the largest shares first.
		List<CampUnitData> bySize = new List<CampUnitData>(units);
		bySize.Sort((a, b) => b.rate_float.CompareTo(a.rate_float));

		for (int i = 0; assigned != remain && i < bySize.Count * 100; ++i)
		{
			CampUnitData unit = bySize[i % bySize.Count];
			if (assigned < remain)
			{
				++unit.rate;
				++assigned;
			}
			else if (unit.rate > 1)
			{
				--unit.rate;
				--assigned;
			}
		}
	}
}
