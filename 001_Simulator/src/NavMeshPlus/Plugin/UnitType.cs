namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// The kind of a navigation agent: a ground unit, an air unit, a building or a fixed object.
	/// </summary>
	public enum UnitType
	{
		Unit = 0,
		Air = 1,
		Building = 2,
		STATIC = 3,
		STATIC_UNWALKABLE = 4,
	}
}
