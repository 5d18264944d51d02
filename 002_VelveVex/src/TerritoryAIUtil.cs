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
