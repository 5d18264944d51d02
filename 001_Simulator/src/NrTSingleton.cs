using System;

/// <summary>
/// The game's generic singleton: Instance makes one T, through its non-public constructor, the first
/// time it is asked for, and gives that same T ever after.
/// </summary>
public abstract class NrTSingleton<T> where T : class
{
	private static T s_kInstance;

	public static T Instance
	{
		get
		{
			if (s_kInstance == null)
			{
				s_kInstance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return s_kInstance;
		}
	}
}
