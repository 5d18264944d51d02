namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// A straight neighbour of a cell: the one at +x (XP), -x (XM), +y (YP) or -y (YM).
	/// </summary>
	public enum NeighborIndex
	{
		XP = 0,
		XM = 1,
		YP = 2,
		YM = 3,
	}
}
