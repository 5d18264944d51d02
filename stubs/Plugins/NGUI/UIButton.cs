// Stand-in for NGUI's UIButton. It runs onClick when it receives the OnClick message (the one the
// event system sends on a tap: gameObject.SendMessage("OnClick")) and onPress on OnPress(true),
// with UIButton.current set to it during the call; a disabled button ignores both.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public enum ButtonOptions
	{
		None,
		NONE,
		PlayEffect,
		DisableCollider,
		Enabled,
		CLICK_ONLY,
		DRAG_AND_CLICK
	}

	/// <summary>
	/// The button whose onClick is running.
	/// </summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// Runs when the button is pressed down (the OnPress(true) message).
	/// </summary>
	public List<EventDelegate> onPress = new List<EventDelegate>();

	public string normalSprite;

	public ButtonOptions option = ButtonOptions.None;

	private bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled && enabled; }
		set
		{
			mEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled)
		{
			return;
		}
		SetState(isPressed ? State.Pressed : State.Normal, false);
		if (isPressed && current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onPress);
			}
			finally
			{
				current = null;
			}
		}
	}

	protected virtual void OnClick()
	{
		if (!isEnabled || current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}
