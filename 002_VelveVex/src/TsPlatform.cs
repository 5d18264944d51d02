using UnityEngine;

/// <summary>
/// The platform the game runs on, from the engine's Application.platform, and the postfix of the
/// platform's asset bundle names.
/// </summary>
public static class TsPlatform
{
	public static bool IsEditor
	{
		get { return Application.isEditor; }
	}

	public static bool IsAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

	public static bool IsIOS
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	/// <summary>
	/// "_ios" for iOS bundles; Android bundles ("_and") serve every other platform.
	/// </summary>
	public static string GetPlatformPostfix()
	{
		return IsIOS ? "_ios" : "_and";
	}
}
