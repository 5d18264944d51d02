using UnityEngine;

public static partial class InstantObjectManager
{
	/// <summary>
	/// An effect of its own, under the effect root.
	/// </summary>
	public static GameObject Make(string pref, Vector3 pos, float lifetime)
	{
		return Make(pref, pos, lifetime, null);
	}

	/// <summary>
	/// An effect under parent that waits endTime before it is recycled, at scale 1.
	/// </summary>
	public static GameObject Make(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent)
	{
		return Make(pref, pos, lifetime, endTime, parent, 1f, false);
	}
}
