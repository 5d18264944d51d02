using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds a named control under an object once and keeps it, so repeated look-ups of the same
/// control skip the search. A destroyed control is searched again.
/// </summary>
public static class UIControlCache
{
	private static Dictionary<string, Component> m_Cache = new Dictionary<string, Component>();

	public static T GetControl<T>(GameObject obj, string name) where T : Component
	{
		if (obj == null)
			return null;

		string key = string.Format("{0}/{1}/{2}", obj.GetInstanceID(), typeof(T).Name, name);

		Component cached = null;
		if (m_Cache.TryGetValue(key, out cached) && cached != null)
			return cached as T;

		Transform child = NkUtil.GetChild(obj.transform, name);
		if (child == null)
		{
			m_Cache.Remove(key);
			return null;
		}

		T control = child.GetComponent<T>();
		if (control != null)
			m_Cache[key] = control;
		else
			m_Cache.Remove(key);

		return control;
	}
}
