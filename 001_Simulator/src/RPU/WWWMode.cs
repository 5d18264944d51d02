namespace RPU
{
	/// <summary>
	/// Declaration order fixes the values, HTTP = 0 up to TELDETEC_CACHE = 4; default(WWWMode) is
	/// HTTP.
	/// </summary>
	public enum WWWMode
	{
		HTTP,
		VHTTP,
		FILE,
		UNITY_CACHE,
		TELDETEC_CACHE,
		PERSISTENT_MOBILE_MODE
	}
}
