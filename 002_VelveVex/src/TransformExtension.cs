using UnityEngine;

/// <summary>
/// Child look-ups by name written on the transform itself: GetChild searches the whole subtree,
/// GetChildNoRecursive the direct children only (both as NkUtil does).
/// </summary>
public static class TransformExtension
{
	public static Transform GetChild(this Transform parent, string name)
	{
		return NkUtil.GetChild(parent, name);
	}

	public static Transform GetChildNoRecursive(this Transform parent, string name)
	{
		return NkUtil.GetChildNoRecursive(parent, name);
	}
}
