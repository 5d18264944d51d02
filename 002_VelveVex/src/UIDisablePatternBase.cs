using UnityEngine;

/// <summary>
/// Base of a form's disable effect component, which UIFormManager looks for on the form.
/// Plays when the form closes and is responsible for deactivating the form's object at its end.
/// </summary>
public abstract class UIDisablePatternBase : MonoBehaviour
{
	public abstract void PlayDisablePattern();
}
