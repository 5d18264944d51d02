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
	}
}
