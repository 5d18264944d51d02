using UnityEngine;

/// <summary>
/// Base of a form's ordinary effect component, which UIFormManager looks for on the form.
/// Plays when the form opens, where the form has no enable pattern.
/// </summary>
public abstract class UIOrdinaryPatternBase : MonoBehaviour
{
	public abstract void PlayOrdinaryPattern();
}
