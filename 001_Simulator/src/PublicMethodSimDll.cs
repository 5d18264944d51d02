using System;

/// <summary>
/// Helpers of the simulator part that need no engine.
/// </summary>
public static class PublicMethodSimDll
{
	/// <summary>
	/// The current time in whole seconds since 1970-01-01 UTC.
	/// </summary>
	public static long time()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
