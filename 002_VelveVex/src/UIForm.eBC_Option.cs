using UnityEngine;

/// <summary>
/// Binding of a control named as required by the prefab.
/// </summary>
public partial class UIForm
{
    public enum eBC_Option
    {
        /// <summary>
        /// The prefab must hold the control: a missing one is logged as an error.
        /// </summary>
        Essential,
    }

    static public void BindControl<T>(Transform trans, ref T _control, string _name, eBC_Option option) where T : Component
    {
        BindControl<T>(trans, ref _control, _name, 0);
    }

    /// <summary>
    /// Binds the first T on the named child. A control that is not essential may be missing from
    /// the prefab: _control is then left unchanged and no error is logged.
    /// </summary>
    static public void BindControl<T>(Transform trans, ref T _control, string _name, bool bEssential) where T : Component
    {
        if (bEssential)
        {
            BindControl<T>(trans, ref _control, _name, 0);
            return;
        }

        Transform finded = NkUtil.GetChild(trans, _name);
        if (finded == null)
            return;

        T control = finded.gameObject.GetComponent<T>();
        if (control != null)
            _control = control;
    }
}
