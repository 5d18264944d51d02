namespace RPU
{
	public enum AssetCacheGroup
	{
		DontDestroy,
		DestroyLoadLevel,
		UserControl,
		Temporal,
		None,
		/// <summary>
		/// None and MAX_COUNT both equal 4, so a MAX_COUNT-sized array has slots for DontDestroy
		/// through Temporal only.
		/// </summary>
		MAX_COUNT = 4
	}
}
