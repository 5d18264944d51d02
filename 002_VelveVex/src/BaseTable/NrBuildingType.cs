namespace BaseTable
{
	/// <summary>
	/// Building kinds (the Kind column of the building table) the territory looks buildings up by.
	/// </summary>
	public enum NrBuildingType
	{
		/// <summary>The mine; its workers go out to the natural objects that are dug.</summary>
		BDK_DARK_MINE = GameDef.KIND_MILL,
	}
}
