namespace nsBuilding
{
	/// <summary>
	/// Building kinds the tutorial names (the same numbers as GameDef.KIND_BARRACK and
	/// GameDef.KIND_WATCHTOWER).
	/// </summary>
	public enum eKind
	{
		BARRACK = 10,
		WATCHTOWER = 1000,
	}
}
