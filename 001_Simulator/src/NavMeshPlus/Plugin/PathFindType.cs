namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// How an agent finds its way: straight (normal), over the grid, or cell by cell with the
	/// other agents blocking.
	/// </summary>
	public enum PathFindType
	{
		normal = 0,
		grid = 1,
		cell = 2,
	}
}
