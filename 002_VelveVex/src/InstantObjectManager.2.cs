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
}
