/*
 * Tracks break points per team against a shared total, plus a list of bonus units. AddTotalPoint
 * grows the target, and AddPoint adds to one team's score and to a running sum across all teams.
 * IsAllBroken is true once that sum reaches a nonzero total, and CheckBonusComplete is true once
 * no bonus unit is alive.
 */
using System;
using System.Collections.Generic;

namespace Simulator
{
	class BreakPoint
	{
		int total;
		Dictionary<int, int> pointList;
		int sum;

		List<BattleUnit> bonusUnit;

		public BreakPoint()
		{
			total = 0;
			pointList = new Dictionary<int, int>();
			sum = 0;
			bonusUnit = new List<BattleUnit>();
		}

		public void AddTotalPoint(int add)
		{
			total += add;
		}

		public int AddPoint(int teamID, int add)
		{
			if (pointList.ContainsKey(teamID))
			{
				pointList[teamID] += add;
			}
			else
			{
				pointList.Add(teamID, add);
			}
			sum += add;
			return pointList[teamID];
		}

		public int GetPoint(int teamID)
		{
			if (pointList.ContainsKey(teamID) == false)
			{
				return 0;
			}

			return pointList[teamID];
		}

		public int GetTotalPoint()
		{
			return total;
		}

		public double GetBreakProgress(int teamID)
		{
			if (pointList.ContainsKey(teamID) == false)
			{
				return 0.0f;
			}

			return (double)pointList[teamID] / (double)total;
		}

		public bool IsAllBroken()
		{
			if (total == 0)
			{
				return false;
			}
			else if (sum < total)
			{
				return false;
			}

			return true;
		}

		public void AddBonusUnit(BattleUnit _bonusUnit)
		{
			bonusUnit.Add(_bonusUnit);
		}

		public bool CheckBonusComplete()
		{
			// The loop stops at the first live unit, so i equals Count only when none is alive; an
			// empty list counts as complete.
			var i = 0;
			for (; i < bonusUnit.Count; i++)
			{
				if (GameDef.IsTargetLive(bonusUnit[i]))
				{
					break;
				}
			}

			return (i == bonusUnit.Count);
		}
	}
}
