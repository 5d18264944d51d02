namespace globaltext
{
	/// <summary>
	/// Indices of the "system" text table: TEXT_INDX_UPGRADE is the head-up text of a unit being
	/// upgraded, with a "param" to fill.
	/// </summary>
	public enum SystemTextIndex
	{
		TEXT_INDX_UPGRADE = 1001,
	}
}
