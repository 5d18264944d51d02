// Stands in for the Unity engine (UnityEngine.AssetBundle): a bundle whose assets load as blank placeholders.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
	}
}
