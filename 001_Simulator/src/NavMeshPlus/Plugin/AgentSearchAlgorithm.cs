namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The route search an agent asks for.
	/// </summary>
	public enum AgentSearchAlgorithm
	{
		AStar = 0,
		IDAStar = 1,
		Bfs = 2,
		Boundary = 3,
		/// <summary>The search the map's grid is set to (GridCells.algorithm).</summary>
		LOCAL = 4,
		/// <summary>Straight where the line to the target is free, else the map's own search.</summary>
		BV = 5,
	}
}
