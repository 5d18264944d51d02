namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The attribute bits of a grid cell (GridCell.bitFlag) that the units read by name; the
	/// same bits as MAPCELLATB.
	/// </summary>
	public enum NavMeshFlags
	{
		WALLFLOOR = 1 << 3,
		CanNotAccess = 1 << 15,
	}
}
