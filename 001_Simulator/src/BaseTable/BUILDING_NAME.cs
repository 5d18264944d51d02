namespace BaseTable
{
	/// <summary>
	/// Building kinds by name, with the same values as GameDef's KIND_ constants.
	/// </summary>
	public enum BUILDING_NAME
	{
		FARM = 0,
		WAREHOUSE = 4,
		BARRACK = 10,
		PALACE = 15,
	}
}
