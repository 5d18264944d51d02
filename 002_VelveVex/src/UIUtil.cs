using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global click filter of the interface. The tutorial marks objects that may not be clicked, the
/// only objects that may be clicked, and objects that always pass; UIButtonEx asks CanClick before
/// it runs its handlers and reports each click to the registered callbacks. Names are written as
/// "parent/name".
/// </summary>
public static class UIUtil
{
	public delegate void ClickCallBack(GameObject go);

	private static bool m_bDisableEsc = false;

	private static ClickCallBack m_ClickCallBack = null;

	private static HashSet<GameObject> m_DisableClick = new HashSet<GameObject>();
	private static HashSet<GameObject> m_OnlyClick = new HashSet<GameObject>();
	private static HashSet<string> m_OnlyClickName = new HashSet<string>();
	private static HashSet<string> m_PassClickName = new HashSet<string>();

	public static bool DisableEsc
	{
		get { return m_bDisableEsc; }
		set { m_bDisableEsc = value; }
	}

	public static void AddClickCallBack(ClickCallBack callback)
	{
		m_ClickCallBack += callback;
	}

	public static void SubtractClickCallBack(ClickCallBack callback)
	{
		m_ClickCallBack -= callback;
	}

	public static void SetDisableClick(GameObject go, bool bDisable)
	{
		if (go == null)
			return;

		if (bDisable)
			m_DisableClick.Add(go);
		else
			m_DisableClick.Remove(go);
	}

	public static void SetOnlyClick(GameObject go, bool bOnly)
	{
		if (go == null)
			return;

		if (bOnly)
			m_OnlyClick.Add(go);
		else
			m_OnlyClick.Remove(go);
	}

	public static void SetOnlyClick(string name, bool bOnly)
	{
		if (bOnly)
			m_OnlyClickName.Add(name);
		else
			m_OnlyClickName.Remove(name);
	}

	public static void SetPassClick(string name, bool bPass)
	{
		if (bPass)
			m_PassClickName.Add(name);
		else
			m_PassClickName.Remove(name);
	}

	public static void ClearOnlyCanClick()
	{
		m_OnlyClick.Clear();
		m_OnlyClickName.Clear();
	}

	public static void ClearPassClick()
	{
		m_PassClickName.Clear();
	}

	/// <summary>
	/// A passing name always clicks. Otherwise a disabled object never clicks, and while any
	/// only-click mark is set just the marked objects click.
	/// </summary>
	public static bool CanClick(GameObject go)
	{
		if (go == null)
			return false;

		string name = GetClickName(go);
		if (m_PassClickName.Contains(name))
			return true;

		if (m_DisableClick.Contains(go))
			return false;

		if (m_OnlyClick.Count == 0 && m_OnlyClickName.Count == 0)
			return true;

		return m_OnlyClick.Contains(go) || m_OnlyClickName.Contains(name);
	}

	public static void OnClicked(GameObject go)
	{
		if (m_ClickCallBack != null)
			m_ClickCallBack(go);
	}

	private static string GetClickName(GameObject go)
	{
		Transform parent = go.transform.parent;
		return string.Format("{0}/{1}", parent != null ? parent.name : string.Empty, go.name);
	}
}
