// Stands in for the Unity engine's navigation (UnityEngine.NavMesh, NavMeshHit, NavMeshAgent; pre-5.5 namespace):
// no navigation mesh is baked, so sampling finds no position.
using System;

namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		MedQualityObstacleAvoidance = 2
	}

	public struct NavMeshHit
	{
		Vector3 m_Position;

		public Vector3 position { get { return m_Position; } set { m_Position = value; } }
	}

	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			return false;
		}

		// The built-in navigation layers: 0 Default, 1 Not Walkable, 2 Jump.
		public static int GetNavMeshLayerFromName(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "Not Walkable": return 1;
				case "Jump": return 2;
				default: return -1;
			}
		}
	}

	public class NavMeshAgent : Behaviour { }
}
