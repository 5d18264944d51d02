using UnityEngine;

/// <summary>
/// Base of a form's enable effect component, which UIFormManager looks for on the form.
/// Plays when the form opens; the form is already active.
/// </summary>
public abstract class UIEnablePatternBase : MonoBehaviour
{
	public abstract void PlayEnablePattern();
}
