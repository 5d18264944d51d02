namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// What the grid search needs to know of the agent that searches.
	/// </summary>
	public interface INavAgent
	{
		int Id { get; set; }
		int TeamId { get; set; }
		int Size { get; set; }
		int Priority { get; set; }
		int IgnoreObstacleID { get; set; }
		bool UseIgnoreOption { get; set; }
		int AttackRange { get; set; }
		int PathDepth { get; set; }
		GridCell Cell { get; set; }
		UnityEngine.Vector3d Position { get; }
		PathFindType PathType { get; set; }
		UnitType UnitType { get; set; }
		ActionState State { get; set; }
		int PathFindToken();
		UnityEngine.Vector3d GetTargetPoint();
	}
}
