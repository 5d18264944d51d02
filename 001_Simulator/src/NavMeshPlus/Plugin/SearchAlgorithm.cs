namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The grid's route search method.
	/// </summary>
	public enum SearchAlgorithm
	{
		ASTAR = 0,
		IDASTAR = 1,
		BFS = 2,
		BOUNDARY = 3,
	}
}
