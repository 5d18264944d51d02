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
		MAX_COUNT = 4,
		/// <summary>
		/// Kept in the persistent data folder of the device, across runs.
		/// </summary>
		PERSISTENT_ARCHIVE_MOBILE_MODE = 5
	}
}
