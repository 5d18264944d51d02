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
}
