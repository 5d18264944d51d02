using UnityEngine;
using NavMeshPlus.Plugin;

/// <summary>
/// Helpers shared by the territory AI orders for picking destinations on natural ground.
/// </summary>
internal static class TerritoryAIUtil
{
	/// <summary>
	/// Answers whether the cell at world (x, y) counts as natural ground. y is the world z
	/// coordinate.
	/// </summary>
	public delegate bool CheckCellFunc(float x, float y);

	private const int FIND_TRY_COUNT = 10;

	/// <summary>
	/// Picks where a roaming creature of kind goes next from startPos: a random natural cell
	/// (IsNatureCell) within outDist, kept off the built area (RetargetAwayFromHumanArea); a
	/// walker takes only cells its agent can walk on, a flyer (the crow) any natural one. Once
	/// nextUpdateTime has come and the agent is not on its way any more; the next pick then waits
	/// minWait to maxWait seconds. Returns whether target was set.
	/// </summary>
	public static bool FindTargetNaturePos(int kind, Vector3 startPos, NavGridAgent agent, TerritoryAIUtil.CheckCellFunc IsNatureCell, int outDist, float minWait, float maxWait, ref Vector3 target, ref float nextUpdateTime)
	{
		if (Time.time < nextUpdateTime)
		{
			return false;
		}
		if (agent != null && agent.hasPath)
		{
			return false;
		}
		nextUpdateTime = Time.time + UnityEngine.Random.Range(minWait, maxWait);

		bool flyer = (kind == (int)GameDef.eUNIT.eUNIT_CROW);
		for (int i = 0; i < FIND_TRY_COUNT; i++)
		{
			float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
			float dist = UnityEngine.Random.Range(1f, (float)outDist);
			Vector3 goal = new Vector3(startPos.x + Mathf.Cos(angle) * dist, startPos.y, startPos.z + Mathf.Sin(angle) * dist);
			if (!IsNatureCell(goal.x, goal.z))
			{
				continue;
			}
			RetargetAwayFromHumanArea(IsNatureCell, outDist, ref goal);
			if (!flyer && agent != null && agent.navService != null && agent.navService.isMapExist && !agent.navService.IsNavigable(Vector3d.Convert(goal)))
			{
				continue;
			}
			target = goal;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The same pick for a hunt creature, from where it stands, every interval seconds.
	/// </summary>
	public static bool FindTargetNaturePos(TUnitObj obj, TerritoryAIUtil.CheckCellFunc IsNatureCell, int outDist, float interval, ref Vector3 target, ref float nextUpdateTime)
	{
		if (obj == null || obj.baseGO == null)
		{
			return false;
		}
		return FindTargetNaturePos(obj.kind, obj.baseGO.transform.position, obj.Agent, IsNatureCell, outDist, interval, interval, ref target, ref nextUpdateTime);
	}

	/// <summary>
	/// Steps back from goal toward the map centre, one unit at a time, for up to outDist steps. If
	/// a non-nature cell is hit within that range, goal is pushed further outward so it keeps some
	/// distance from the built area.
	/// </summary>
	private static void RetargetAwayFromHumanArea(TerritoryAIUtil.CheckCellFunc IsNatureCell, int outDist, ref Vector3 goal)
	{
		Vector3 vector = NavGridMain.GetCenterWorldPos().unityVector3;
		Vector3 normalized = goal - vector;
		// The y component is flattened so the direction stays on the ground plane before
		// normalizing.
		normalized.y = 0f;
		normalized.Normalize();
		int num;
		vector = goal;
		for (num = 0; num < outDist; num++)
		{
			vector -= normalized;
			if (!IsNatureCell(vector.x, vector.z))
			{
				break;
			}
		}
		// num == outDist means every probed cell was natural, so goal is left unchanged.
		if (num < outDist)
		{
			// The integer Random.Range excludes its max. For example, with outDist 3 and a hit at
			// num 1, this gives 2 or 3 outward steps.
			for (num = UnityEngine.Random.Range(outDist - num, 4); num > 0; num--)
			{
				goal += normalized;
			}
		}
	}
}
