using UnityEngine;

/// <summary>
/// The help buttons of the unit and building lists (make unit, upgrade, build select, palace
/// upgrade, territory items): each carries the kind in its data and opens that kind's help window.
/// </summary>
public class UIEventUnitInfo : MonoBehaviour
{
	/// <summary>
	/// From a button's onClick (no sender: the button is UIButton.current) or from a
	/// UIButtonMessage, which sends its own object.
	/// </summary>
	public void OnClickUnitInfo(GameObject sender)
	{
		if (sender == null)
			sender = UIButton.current.gameObject;

		UIButtonEx button = sender.GetComponent<UIButtonEx>();
		if (button == null || button.data == null)
			return;

		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI((int)button.data);
	}
}
