/*
 * Static front for the UI: panel opening, closing and lookup go to UIPanelCache, control lookup
 * goes to UIControlCache, and ClosePanelOnBuildRelease closes three building dialogs through
 * UIFormManager. IsPad is a plain static flag.
 */
using UnityEngine;


public static class UITool
{
    private static bool ispad = false;

    public static bool IsPad
    {
        get { return ispad; }
        set { ispad = value; }
    }

    public static void ClosePanel(string name)
    {
        // All close overloads pass false as the second argument.
        UIPanelCache.ClosePanel(name, false);
    }

    public static void ClosePanel(UIPanel panel)
    {
        UIPanelCache.ClosePanel(panel, false);
    }

    public static UIPanel ClosePanel(GameObject sender)
    {
        return UIPanelCache.ClosePanel(sender, false);
    }

    public static void ClosePanelOnBuildRelease()
    {
        UIFormManager.Instance.CloseUIForm<BuildSelectDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<BuildingInfoDlg>(string.Empty);
    }

    public static UIPanel OpenPanel(string name)
    {
        // Each open is logged through NDebug.LogError with the panel name.
        NDebug.LogError("UITool.OpenPanel : {0}", name);
        return UIPanelCache.OpenPanel(name);
    }

    public static void OpenPanel(UIPanel panel)
    {
        NDebug.LogError("UITool.OpenPanel : {0}", panel.name);
        UIPanelCache.OpenPanel(panel);
    }

    public static GameObject OpenPanel(string name, string name_child)
    {
        NDebug.LogError("UITool.OpenPanel : {0}", name);
        return UIPanelCache.OpenPanel(name, name_child);
    }

    public static UIPanel GetPanel(string name)
    {
        // Name lookup passes "UI Root (2D)" as the second argument.
        return UIPanelCache.GetPanel(name, "UI Root (2D)");
    }

    public static UIPanel GetPanel(GameObject obj, string name)
    {
        // This lookup logs under the OpenPanel label.
        NDebug.LogError("UITool.OpenPanel : {0}", name);
        return UIPanelCache.GetPanel(obj, name);
    }

    public static T GetControl<T>(UIPanel panel, string name) where T : UnityEngine.Component
    {
        // Returns null when the panel's GameObject is null or destroyed, as judged by Unity's
        // overloaded equality, instead of querying the control cache.
        if (panel.gameObject == null)
        {
            return null;
        }
        return UIControlCache.GetControl<T>(panel.gameObject, name);
    }

    public static T GetControl<T>(string panelname, string name) where T : UnityEngine.Component
    {
        UIPanel panel = GetPanel(panelname);
        // An unknown panel name yields null instead of a lookup on nothing.
        if (panel == null)
        {
            return null;
        }
        return UIControlCache.GetControl<T>(panel.gameObject, name);
    }

    public static T GetControl<T>(GameObject obj, string name) where T : UnityEngine.Component
    {
        return UIControlCache.GetControl<T>(obj, name);
    }

    public static T GetControl<T>(Transform trans, string name) where T : UnityEngine.Component
    {
        // Resolves to the transform's GameObject, so all overloads end in the same cache call.
        return UIControlCache.GetControl<T>(trans.gameObject, name);
    }
}
