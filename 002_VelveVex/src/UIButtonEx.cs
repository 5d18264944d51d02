using UnityEngine;

/// <summary>
/// The game's button: an NGUI UIButton that carries a value for its handlers (read back through
/// UIButton.current) and obeys the click filter of UIUtil that the tutorial sets.
/// </summary>
public class UIButtonEx : UIButton
{
	public object data = null;

	protected override void OnClick()
	{
		if (!isEnabled || !UIUtil.CanClick(gameObject))
			return;

		UIUtil.OnClicked(gameObject);
		base.OnClick();
	}
}
