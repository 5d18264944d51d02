using UnityEngine;

/// <summary>
/// The component of a head-up (the panel over a building or unit) that HeadUpManager adds by the
/// head-up's name: Owner is the object the head-up stands over, and CreateEvent binds a click on
/// one of the head-up's buttons.
/// </summary>
public class HeadUp : MonoBehaviour
{
	public GameObject Owner;

	protected T CreateEvent<T>(GameObject go, EventDelegate.Callback callback) where T : UIButton
	{
		T button = go.GetComponent<T>();
		if (button == null)
		{
			button = go.AddComponent<T>();
		}
		EventDelegate.Add(button.onClick, callback);
		return button;
	}
}
